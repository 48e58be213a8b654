/*
 * Holds the icon Image, the hint Text and the Button of one CrossMenu slot. Awake takes the Button
 * from the same object, which RequireComponent guarantees, and logs any missing reference.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class CrossMenuButton : MonoBehaviour
{
    public Image icon;
    public Text hint;
    public Button button;

    void Awake()
    {
        button = GetComponent<Button>();
        if(!icon)
        {
            Debug.LogError("Cross Menu Button Missing Icon");
        }
        if (!hint)
        {
            Debug.LogError("Cross Menu Button Missing Hint Text");
        }
        if (!button)
        {
            Debug.LogError("Cross Menu Button Missing Button");
        }
    }
}
