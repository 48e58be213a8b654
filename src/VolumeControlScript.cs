/*
 * Keeps the player's sound, music and voice settings as one shared instance, each setting being a
 * volume plus a mute flag. Start loads every setting from PlayerPrefs. Each setter writes its
 * value back to PlayerPrefs and then asks the linked VolumeOptions to redraw that channel's
 * controls. Other code reads the effective level through the getters, which report zero while a
 * channel is muted without losing the stored volume.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VolumeControlScript : MonoBehaviour
{
    public static VolumeControlScript Instance;

    [HideInInspector]
    public bool MutedSound;
    [HideInInspector]
    public bool MutedMusic;
    [HideInInspector]
    public bool MutedVoice;

    public VolumeOptions VolumeSystem;

    [HideInInspector]
    public float SoundVolume = 0.7f;
    [HideInInspector]
    public float MusicVolume = 1f;
    [HideInInspector]
    public float VoiceVolume = 0.5f;

    void Start()
    {
        // Instance is assigned before any setting is loaded because each VolumeOptions refresh
        // called below reads its values back through Instance.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }


        // A mute flag is stored as -1 for muted and 0 otherwise, so only -1 reads back as muted; a
        // missing key leaves the channel unmuted.
        if (PlayerPrefs.HasKey("MutedMusic"))
        {
            MuteMusic(PlayerPrefs.GetInt("MutedMusic") == -1);
        }
        else
        {
            MuteMusic(false);
        }

        // Every missing volume key falls back to 1, which replaces the field's own starting value,
        // so with no saved data voice reports 1 rather than 0.5.
        if (PlayerPrefs.HasKey("MusicVolume"))
        {
            SetMusicVolume(PlayerPrefs.GetFloat("MusicVolume"));
        }
        else
        {
            SetMusicVolume(1f);
        }

        if (PlayerPrefs.HasKey("MutedSound"))
        {
            MuteSound(PlayerPrefs.GetInt("MutedSound") == -1);
        }
        else
        {
            MuteSound(false);
        }

        if (PlayerPrefs.HasKey("SoundVolume"))
        {
            SetSoundVolume(PlayerPrefs.GetFloat("SoundVolume"));
        }
        else
        {
            SetSoundVolume(1f);
        }

        if (PlayerPrefs.HasKey("MutedVoice"))
        {
            MuteVoice(PlayerPrefs.GetInt("MutedVoice") == -1);
        }
        else
        {
            MuteVoice(false);
        }

        if (PlayerPrefs.HasKey("VoiceVolume"))
        {
            SetVoiceVolume(PlayerPrefs.GetFloat("VoiceVolume"));
        }
        else
        {
            SetVoiceVolume(1f);
        }
    }

    public void MuteSound(bool NewValue)
    {
        MutedSound = NewValue;
        // The value is only written to PlayerPrefs in memory; nothing in this class calls
        // PlayerPrefs.Save.
        PlayerPrefs.SetInt("MutedSound", NewValue ? -1 : 0);


        

        VolumeSystem.SetSoundStuff();
    }

    public void MuteMusic(bool NewValue)
    {
        MutedMusic = NewValue;
        PlayerPrefs.SetInt("MutedMusic", NewValue ? -1 : 0);


       

        VolumeSystem.SetMusicStuff();
    }

    public void MuteVoice(bool NewValue)
    {
        MutedVoice = NewValue;
        PlayerPrefs.SetInt("MutedVoice", NewValue ? -1 : 0);


        VolumeSystem.SetVoiceStuff();
    }

    public void SetSoundVolume(float NewVolume)
    {
        SoundVolume = NewVolume;
        PlayerPrefs.SetFloat("SoundVolume", NewVolume);


        VolumeSystem.SetSoundStuff();
    }

    public void SetMusicVolume(float NewVolume)
    {
        MusicVolume = NewVolume;
        PlayerPrefs.SetFloat("MusicVolume", NewVolume);

     
        VolumeSystem.SetMusicStuff();
    }

    public void SetVoiceVolume(float NewVolume)
    {
        VoiceVolume = NewVolume;
        PlayerPrefs.SetFloat("VoiceVolume", NewVolume);


        VolumeSystem.SetVoiceStuff();
    }

    public float GetSoundVolume()
    {
        return MutedSound ? 0f : SoundVolume;
    }

    public float GetMusicVolume()
    {
        return MutedMusic ? 0f : MusicVolume;
    }

    public float GetVoiceVolume()
    {
        return MutedVoice ? 0f : VoiceVolume;
    }
}
