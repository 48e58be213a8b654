/*
 * Fades this object's music out while a combat controller reports active, and back in when it
 * reports inactive. Start caches the AudioSource, PlayerVolumeHandler and CombatScapeController,
 * and Update does nothing unless all three were found. Each fade is linear over one second and
 * writes the handler's DesiredVolume. IsFadedOut gates the fades: a fade-in starts only after a
 * finished fade-out, and a new fade-out waits until a fade-in completes.
 */
using UnityEngine;

public class MusicAutoCrossFader : MonoBehaviour
{
    public GameObject CombatScape;
    CombatScapeController CSC;
    bool IsFadingOut, IsFadedOut;
    bool IsFadingIn;
    float TimeStartFade;
    AudioSource AS;
    PlayerVolumeHandler PVH;
    float TargetVolume;

    void Start()
    {
        if (gameObject.GetComponent<AudioSource>())
        {
            AS = gameObject.GetComponent<AudioSource>();
        }
        if (gameObject.GetComponent<PlayerVolumeHandler>())
        {
            PVH = gameObject.GetComponent<PlayerVolumeHandler>();
        }
        if (CombatScape && CombatScape.GetComponent<CombatScapeController>())
        {
            CSC = CombatScape.GetComponent<CombatScapeController>();
        }
    }

    void Update()
    {
        if (AS && CSC && PVH)
        {
            // Both fades also need the combat object active in the hierarchy; while it is
            // inactive, no new fade starts.
            if (CombatScape.activeInHierarchy && CSC.Active)
            {
                if (!IsFadingOut && !IsFadedOut)
                {
                    IsFadingOut = true;
                    TimeStartFade = Time.time;
                }
            }
            if (IsFadingOut)
            {
                // Volume drops one unit per second, for example 0.25 s after the start it is 0.75.
                TargetVolume = 1.0f - (Time.time - TimeStartFade);
                if (TargetVolume <= 0.0f)
                {
                    TargetVolume = 0.0f;
                    IsFadingOut = false;
                    IsFadedOut = true;
                    // Paused rather than stopped, so UnPause resumes the track where it left off.
                    AS.Pause();
                }
                PVH.DesiredVolume = TargetVolume;
            }

            if (CombatScape.activeInHierarchy && !CSC.Active)
            {
                if (!IsFadingIn && IsFadedOut)
                {
                    IsFadingIn = true;
                    AS.UnPause();
                    TimeStartFade = Time.time;
                }
            }
            if (IsFadingIn)
            {
                // Rises from 0 to 1 over one second.
                TargetVolume = (Time.time - TimeStartFade);
                if (TargetVolume >= 1.0f)
                {
                    TargetVolume = 1.0f;
                    IsFadingIn = false;
                    IsFadedOut = false;
                }
                PVH.DesiredVolume = TargetVolume;
            }
        }
    }
}
