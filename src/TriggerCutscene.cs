using UnityEngine;

/// <summary>
/// Cutscene name will be the title of the first child of the current scene. Remember to put it to deactivated before starting the game
/// </summary>
[RequireComponent(typeof(Collider))]
public class TriggerCutscene : MonoBehaviour
{
    public string cutsceneName = string.Empty;
    public bool onlyTriggerOnce = true;
    public bool RequireClick;

    bool triggered = false;

    //For the inside Trigger Clickable Zone
    bool isInside = false;

    private void Update()
    {
        // Click triggers fire from here while a player unit is inside, and only once when
        // onlyTriggerOnce is set.
        if(triggered == false && isInside && RequireClick && Input.GetButtonDown("Submit"))  //1 Time Only
        {
            if (onlyTriggerOnce)
            {
                triggered = true;
            }
            TriggerManager.Instance.TriggerEvent(cutsceneName);
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        // Ensure it's a unit!
        Unit unit = other.gameObject.GetComponent<Unit>();
        if (unit && unit.IsPlayerControlled)
        {
            // This guard only matters for triggers without RequireClick; click triggers are fired
            // from Update instead.
            if((onlyTriggerOnce && triggered == false) || (onlyTriggerOnce == false))
            {
                if (!RequireClick)
                {
                    // Marked triggered even when onlyTriggerOnce is false; this does not stop it
                    // firing again, since the guard passes anyway.
                    triggered = true;
                    TriggerManager.Instance.TriggerEvent(cutsceneName);
                }
            }

            if (RequireClick)
            {
                isInside = true;
            }
        }
    }

    /// <summary>
    /// For An Inside Click Activated Trigger
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerExit(Collider other)
    {
        // Ensure it's a unit!
        Unit unit = other.gameObject.GetComponent<Unit>();
        if (unit && unit.IsPlayerControlled && RequireClick)
        {
            isInside = false;
        }
    }
}
