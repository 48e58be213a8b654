using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the sibling Text once in Start, so changing language later does not update it.
/// </summary>
public class LocalizedText : MonoBehaviour
{
    public string key;
    // Start is called before the first frame update
    void Start()
    {
        Text text = GetComponent<Text>();
        text.text = LocalizationManager.instance.GetLocalizedValue(key);
    }
}
