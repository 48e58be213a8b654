/*
 * On each enable, restarts the current layer-0 state at a random normalized time from 0 to
 * MaxStartTime.
 */
using UnityEngine;

public class RandomStartTime : MonoBehaviour
{
    public float MaxStartTime = 1;

    private void OnEnable()
    {
        Animator ThisAnimator = gameObject.GetComponent<Animator>();
        if (ThisAnimator)
        {
            // A normalized time of 1 is one full loop.
            ThisAnimator.Play(ThisAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0,
                Random.Range(0f, MaxStartTime));
        }
    }
}
