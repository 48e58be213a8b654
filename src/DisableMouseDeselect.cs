using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Puts the previous selection back whenever it becomes null, such as after a click on empty space,
/// so keyboard or pad navigation keeps a target.
/// </summary>
public class DisableMouseDeselect : MonoBehaviour
{
    private GameObject lastSelection;
    // Start is called before the first frame update
    void Start()
    {
        lastSelection = EventSystem.current.currentSelectedGameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            EventSystem.current.SetSelectedGameObject(lastSelection);
        }
        lastSelection = EventSystem.current.currentSelectedGameObject;
    }
}
