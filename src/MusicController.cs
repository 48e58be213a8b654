/*
 * Fades this object's music in or out over a duration the caller gives, by writing
 * PlayerVolumeHandler.DesiredVolume each frame. SoftStart plays from silence and begins a fade-in.
 * SoftStop begins a fade-out, and Update stops the source once volume reaches zero. FadeOver
 * reports whether any fade is still running.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    float TimeAtStart, TimeForFade;
    bool IsFadingIn, IsFadingOut;

    void Start()
    {
    }

    void Update ()
    {
        float FadeNow = 0.0f;
        if (IsFadingIn)
        {
            // Elapsed time as a fraction of the fade time, for example 0.5 s into a 2 s fade gives
            // 0.25.
            FadeNow = Mathf.Clamp((Time.time - TimeAtStart) / TimeForFade, 0.0f, 1.0f);
            gameObject.GetComponent<PlayerVolumeHandler>().DesiredVolume = FadeNow;
            // Exact comparison holds because Clamp returns exactly 1 at its upper bound.
            if(FadeNow == 1.0f)
            {
                IsFadingIn = false;
            }
        }
        if (IsFadingOut)
        {
            FadeNow = Mathf.Clamp(1.0f - (Time.time - TimeAtStart) / TimeForFade, 0.0f, 1.0f);
            gameObject.GetComponent<PlayerVolumeHandler>().DesiredVolume = FadeNow;
            if (FadeNow == 0.0f)
            {
                IsFadingOut = false;
                gameObject.GetComponent<AudioSource>().Stop();
            }
        }
    }

    public void SoftStart(float TimeToFullyFade)
    {
        TimeForFade = TimeToFullyFade;
        TimeAtStart = Time.time;
        gameObject.GetComponent<PlayerVolumeHandler>().DesiredVolume = 0.0f;
        // Silences the source directly so playback starts quiet before the handler next sets it.
        gameObject.GetComponent<AudioSource>().volume = 0.0f;
        gameObject.GetComponent<AudioSource>().Play();
        IsFadingIn = true;
        // A fade-out still running would otherwise turn the new track down and stop it.
        IsFadingOut = false;
    }

    public void SoftStop(float TimeToFullyFade)
    {
        TimeForFade = TimeToFullyFade;
        TimeAtStart = Time.time;
        IsFadingOut = true;
    }

    public bool FadeOver()
    {
        return !IsFadingIn && !IsFadingOut;
    }
}
