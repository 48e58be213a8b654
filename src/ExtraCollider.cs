/*
 * Forwards trigger enter and exit events from this object's collider to MyParent's handlers of the
 * same name.
 */
using UnityEngine;

public class ExtraCollider : MonoBehaviour
{
    public GameObject MyParent;

    private void OnTriggerEnter(Collider other)
    {
        MyParent.SendMessage("OnTriggerEnter", other);
    }

    private void OnTriggerExit(Collider other)
    {
        MyParent.SendMessage("OnTriggerExit", other);
    }
}
