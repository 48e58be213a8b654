/*
 * Each frame, sets the affected AudioSource's volume to DesiredVolume times the global setting for
 * its category times RelativeVolume. Start falls back to the AudioSource on the same object when
 * none is assigned. For example, DesiredVolume 1, music setting 0.8 and RelativeVolume 0.5 give
 * 0.4.
 */
using UnityEngine;
using TMPro;

public class PlayerVolumeHandler : MonoBehaviour {
    public enum AudioSourceVolumeType { Sound = 0, Music, Voice };
    public AudioSourceVolumeType AudioSourceIsType;
    public AudioSource AudioSourceAffected;
    /// <summary>
    /// Fade scripts write this value to scale the source's volume.
    /// </summary>
    public float DesiredVolume = 1.0f;
    public float RelativeVolume = 0.5f;
    void Start () {
		if(AudioSourceAffected == null)
        {
            AudioSourceAffected = gameObject.GetComponent<AudioSource>();
        }
	}

    void Update()
    {
        switch (AudioSourceIsType)
        {
            case AudioSourceVolumeType.Sound:
                AudioSourceAffected.volume = DesiredVolume * VolumeControlScript.Instance.GetSoundVolume() * RelativeVolume;
                break;
            case AudioSourceVolumeType.Music:
                AudioSourceAffected.volume = DesiredVolume * VolumeControlScript.Instance.GetMusicVolume() * RelativeVolume;
                break;
            case AudioSourceVolumeType.Voice:
                AudioSourceAffected.volume = DesiredVolume * VolumeControlScript.Instance.GetVoiceVolume() * RelativeVolume;
                break;
        }

    }
}
