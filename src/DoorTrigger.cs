/*
 * Hides the door when anything enters, disables its own BoxCollider so it fires once, and plays
 * the Generic_Door sound.
 */
using UnityEngine;

public class DoorTrigger : MonoBehaviour
{

    public GameObject DoorObj;

    private void OnTriggerEnter(Collider other)
    {
        DoorObj.SetActive(false);
        gameObject.GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("Generic_Door").GetComponent<AudioSource>().Play();
    }

}
