using UnityEngine;

/// <summary>
/// Hides and unhides room foreground when the player is found on either side of the door
/// </summary>
public class EnterHouseTrigger : MonoBehaviour
{
    //Trigger only purpose
    public GameObject RoofTop;
    public bool SetTo;


    private void OnTriggerEnter(Collider other)
    {
        // Each trigger only sets one state, so one trigger is placed on each side of the door with
        // opposite SetTo values.
        RoofTop.SetActive(SetTo);
    }

}
