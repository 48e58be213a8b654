/*
 * Deactivates this GameObject when its private KillSelf is invoked by name.
 */
using UnityEngine;

public class AnimatorDeactivator : MonoBehaviour
{
    private void KillSelf()
    {
        gameObject.SetActive(false);
    }
}
