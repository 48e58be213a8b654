/*
 * Forwards arrow animation events to the attacker's CombatAnimatorCommunicator, which
 * ArrowHandlerScript sets.
 */
using UnityEngine;

public class ArrowDamageScript : MonoBehaviour
{
    public CombatAnimatorCommunicator AttackerCAC;

    void HitReaction(AnimationEvent DataFromAnimator)
    {
        AttackerCAC.HitEvent(DataFromAnimator);
    }

    void AnimOver()
    {
        AttackerCAC.AnimOver();
    }
}
