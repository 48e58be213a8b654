/*
 * Handlers for animation events that pass the event's string name and its int or float value on to
 * the Animator in MyANM.
 */
using UnityEngine;

public class AnimatorParameterController : MonoBehaviour
{
    public Animator MyANM;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void SetBool(AnimationEvent DataFromAnimator)
    {
        // Any nonzero intParameter sets true, and 0 sets false.
        MyANM.SetBool(DataFromAnimator.stringParameter, DataFromAnimator.intParameter != 0);
    }
    
    private void SetFloat(AnimationEvent DataFromAnimator)
    {
        MyANM.SetFloat(DataFromAnimator.stringParameter, DataFromAnimator.floatParameter);
    }
}
