/*
 * Drives the options-menu controls for the sound, music and voice channels. Mute toggles and
 * sliders forward their new state to VolumeControlScript.Instance. That class stores the state and
 * calls back the matching refresh method on its VolumeSystem, which recolours the toggle, moves
 * the slider and swaps in the muted image. VolumeControlScript.Instance must exist before any
 * handler or refresh here runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VolumeOptions : MonoBehaviour
{
    [SerializeField]
    GameObject SlidersSubMenuObject;
    [SerializeField]
    GameObject MuteSoundButton;
    [SerializeField]
    GameObject MuteMusicButton;
    [SerializeField]
    GameObject MuteVoiceButton;
    [SerializeField]
    GameObject MutedSoundImage;
    [SerializeField]
    GameObject MutedMusicImage;
    [SerializeField]
    GameObject MutedVoiceImage;
    [SerializeField]
    GameObject SoundSlider;
    [SerializeField]
    GameObject MusicSlider;
    [SerializeField]
    GameObject VoiceSlider;

    public void ToggleSlidersButton_Click()
    {
        // The toggle is looked up on this same GameObject, and the sliders submenu is shown
        // exactly while that toggle is on.
        Toggle thisToggle = gameObject.GetComponent<Toggle>();

        ColorBlock cb = thisToggle.colors;
        SlidersSubMenuObject.SetActive(thisToggle.isOn);


        // All toggles here share one scheme: 0.5 grey for normal, disabled and highlighted while
        // active, white otherwise, and 0.25 grey when pressed.
        cb.normalColor = thisToggle.isOn == true ? new Color(0.5f, 0.5f, 0.5f) : new Color(1, 1, 1);
        cb.disabledColor = cb.normalColor;
        cb.highlightedColor = cb.normalColor;
        cb.pressedColor = new Color(0.25f, 0.25f, 0.25f);

        thisToggle.colors = cb;

       


        // Flushes every pending PlayerPrefs change, including the volume and mute values that
        // VolumeControlScript's setters only write to memory.
        PlayerPrefs.Save();
    }

    public void ToggleMuteSoundButton_Click()
    {
        // Each mute handler flips the flag currently held by VolumeControlScript.Instance, which
        // then redraws through its VolumeSystem.
        VolumeControlScript.Instance.MuteSound(!VolumeControlScript.Instance.MutedSound);
    }

    public void ToggleMuteMusicButton_Click()
    {
        VolumeControlScript.Instance.MuteMusic(!VolumeControlScript.Instance.MutedMusic);
    }

    public void ToggleMuteVoiceButton_Click()
    {
        VolumeControlScript.Instance.MuteVoice(!VolumeControlScript.Instance.MutedVoice);
    }

    public void SoundSlider_ValueChanged()
    {
        // The slider's value is passed through unchanged, so the stored volume keeps the slider's
        // own range.
        Slider sl = SoundSlider.GetComponent<Slider>();


        VolumeControlScript.Instance.SetSoundVolume(sl.value);
    }

    public void MusicSlider_ValueChanged()
    {
        Slider sl = MusicSlider.GetComponent<Slider>();


        VolumeControlScript.Instance.SetMusicVolume(sl.value);
    }

    public void VoiceSlider_ValueChanged()
    {
        Slider sl = VoiceSlider.GetComponent<Slider>();


        VolumeControlScript.Instance.SetVoiceVolume(sl.value);
    }


    public void SetSoundStuff()
    {
        Toggle myToggle = MuteSoundButton.GetComponent<Toggle>();
        Slider slider = SoundSlider.GetComponent<Slider>();

        ColorBlock cb = myToggle.colors;
       

        cb.normalColor = VolumeControlScript.Instance.MutedSound == true ? new Color(0.5f, 0.5f, 0.5f) : new Color(1, 1, 1);
        cb.disabledColor = cb.normalColor;
        cb.highlightedColor = cb.normalColor;
        cb.pressedColor = new Color(0.25f, 0.25f, 0.25f);

        myToggle.colors = cb;

        // The slider shows the stored volume, not the muted zero, so unmuting brings back the
        // level the player left.
        slider.value = VolumeControlScript.Instance.SoundVolume;

        // While muted, the muted image is shown in place of the slider, which is hidden.
        MutedSoundImage.SetActive(VolumeControlScript.Instance.MutedSound);
        SoundSlider.SetActive(!VolumeControlScript.Instance.MutedSound);
    }

    public void SetMusicStuff()
    {
        Toggle myToggle = MuteMusicButton.GetComponent<Toggle>();
        Slider slider = MusicSlider.GetComponent<Slider>();


        ColorBlock cb = myToggle.colors;


        cb.normalColor = VolumeControlScript.Instance.MutedMusic == true ? new Color(0.5f, 0.5f, 0.5f) : new Color(1, 1, 1);
        cb.disabledColor = cb.normalColor;
        cb.highlightedColor = cb.normalColor;
        cb.pressedColor = new Color(0.25f, 0.25f, 0.25f);

        myToggle.colors = cb;


        slider.value = VolumeControlScript.Instance.MusicVolume;

        MutedMusicImage.SetActive(VolumeControlScript.Instance.MutedMusic);
        MusicSlider.SetActive(!VolumeControlScript.Instance.MutedMusic);
    }

    public void SetVoiceStuff()
    {
        Toggle myToggle = MuteVoiceButton.GetComponent<Toggle>();
        Slider slider = VoiceSlider.GetComponent<Slider>();


        ColorBlock cb = myToggle.colors;


        cb.normalColor = VolumeControlScript.Instance.MutedVoice == true ? new Color(0.5f, 0.5f, 0.5f) : new Color(1, 1, 1);
        cb.disabledColor = cb.normalColor;
        cb.highlightedColor = cb.normalColor;
        cb.pressedColor = new Color(0.25f, 0.25f, 0.25f);

        myToggle.colors = cb;

        slider.value = VolumeControlScript.Instance.VoiceVolume;

        MutedVoiceImage.SetActive(VolumeControlScript.Instance.MutedVoice);
        VoiceSlider.SetActive(!VolumeControlScript.Instance.MutedVoice);
    }

}
