/*
 * Plays and stops audio from animation events. Each event uses the source named by its string
 * parameter, or else the AudioSource on this object, which is cached at start.
 */
using UnityEngine;

public class AnimatorAudioControlScript : MonoBehaviour
{
    //General Declaration
    AudioSource MyAS;

    // Start is called before the first frame update
    void Start()
    {
        if (gameObject.GetComponent<AudioSource>())
        {
            MyAS = gameObject.GetComponent<AudioSource>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    private void PlayAudioSource(AnimationEvent DataFromAnimator)
    {
        // intParameter lowers the pitch in tenths and floatParameter sets a random spread around
        // it. For example, 2 and 0.05 give a base of 0.8 and a pitch from 0.75 to 0.85.
        float Pitch = 1.0f - (DataFromAnimator.intParameter/10.0f);
        float RandomizedPitch = UnityEngine.Random.Range(Pitch - DataFromAnimator.floatParameter, Pitch + DataFromAnimator.floatParameter);
        // A named source is restarted with Play, while the own source uses PlayOneShot.
        if (DataFromAnimator.stringParameter.Length > 0)
        {           
            AudioSource Source = GameObject.Find(DataFromAnimator.stringParameter).GetComponent<AudioSource>();
            Source.pitch = RandomizedPitch;
            Source.Play();
        }
        else
        {
            MyAS.pitch = RandomizedPitch;
            MyAS.PlayOneShot(MyAS.clip, MyAS.volume);
        }
        
    }
    private void StopAudioSource(AnimationEvent DataFromAnimator)
    {
        if (DataFromAnimator.stringParameter.Length > 0)
        {
            GameObject.Find(DataFromAnimator.stringParameter).GetComponent<AudioSource>().Stop();
        }
        else
        {
            MyAS.Stop();
        }
    }

    
}
