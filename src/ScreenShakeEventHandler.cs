using UnityEngine;

public class ScreenShakeEventHandler : MonoBehaviour
{
    private Animator CombatScapeANM;
    // Start is called before the first frame update
    void Start()
    {
        // Needs a scene object named exactly "CombatScape" with an Animator when this starts.
        CombatScapeANM = GameObject.Find("CombatScape").GetComponent<Animator>();
    }

    /// <summary>
    /// Animation-event hook: fires the trigger named by the event's stringParameter on that
    /// Animator.
    /// </summary>
    private void ScreenShakeEvent(AnimationEvent DataFromAnimator)
    {
        CombatScapeANM.SetTrigger(DataFromAnimator.stringParameter);
    }
}
