/*
 * One component serves five title-screen options: language, difficulty, text speed, game speed and
 * auto-skip. An animation event calls the matching handler on a Parent instance. That instance
 * applies the event's intParameter to TitleScreenScript, then calls the same handler on every
 * active SwapperScript under it. Those child instances redraw their labels for the option at their
 * Offset. The update only reaches the parent's own hierarchy, so option groups under different
 * parents do not update each other.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwapperScript : MonoBehaviour
{
    public bool Parent;
    /// <summary>
    /// The position relative to the current value that this label shows, passed to the GetOffset
    /// methods.
    /// </summary>
    public int Offset;
    private TitleScreenScript MyTitleScreen;
    // Start is called before the first frame update
    void Start()
    {
        // Every handler reads MyTitleScreen, so Start must have run before the first animation
        // event arrives.
        MyTitleScreen = FindObjectOfType<TitleScreenScript>();
    }

    void ChangeLanguage(AnimationEvent DataFromAnimator)
    {
        if (Parent)
        {
            MyTitleScreen.ChangeLanguage(DataFromAnimator.intParameter);
            // GetComponentsInChildren includes this object and skips inactive children, so hidden
            // labels are not refreshed.
            foreach (SwapperScript swap in GetComponentsInChildren<SwapperScript>())
            {
                // Without this self-check, the parent would call its own handler again and recurse
                // forever.
                if (swap != GetComponent<SwapperScript>()) { swap.ChangeLanguage(DataFromAnimator); }
            }
        }
        else
        {
            // The language label uses the offset language alone as its key, with no "_" language
            // suffix.
            gameObject.GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue(MyTitleScreen.GetOffsetLanguage(Offset));
        }
    }

    void ChangeDifficulty(AnimationEvent DataFromAnimator)
    {
        if (Parent)
        {
            MyTitleScreen.ChangeDifficulty(DataFromAnimator.intParameter);
            foreach (SwapperScript swap in GetComponentsInChildren<SwapperScript>())
            {
                if (swap != GetComponent<SwapperScript>()) { swap.ChangeDifficulty(DataFromAnimator); }
            }
        }
        else
        {
            // A difficulty value V and a current language L give the key "V_L".
            gameObject.GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue(MyTitleScreen.GetOffsetDifficulty(Offset) + "_" + MyTitleScreen.GetCurrentLanguage());

            // The description comes from TitleScreenScript directly, not through the localization
            // lookup.
            TMPro.TextMeshProUGUI descriptionText = gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>();

            descriptionText.text = MyTitleScreen.GetOffsetDifficultyDesc(Offset);
        }
    }

    /// <summary>
    /// Follows the same parent-then-children flow, for the text speed setting.
    /// </summary>
    void ChangeTextSpeed(AnimationEvent DataFromAnimator)
    {
        if (Parent)
        {
            MyTitleScreen.ChangeTextSpeed(DataFromAnimator.intParameter);
            foreach (SwapperScript swap in GetComponentsInChildren<SwapperScript>())
            {
                if (swap != GetComponent<SwapperScript>()) { swap.ChangeTextSpeed(DataFromAnimator); }
            }
        }
        else
        {
            // Uses the same key pattern as difficulty: value plus "_" plus current language.
            gameObject.GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue(MyTitleScreen.GetOffsetTextSpeed(Offset) + "_" + MyTitleScreen.GetCurrentLanguage());
        }
    }

    /// <summary>
    /// Follows the same flow for game speed, with the same key pattern.
    /// </summary>
    void ChangeGameSpeed(AnimationEvent DataFromAnimator)
    {
        if (Parent)
        {
            MyTitleScreen.ChangeGameSpeed(DataFromAnimator.intParameter);
            foreach (SwapperScript swap in GetComponentsInChildren<SwapperScript>())
            {
                if (swap != GetComponent<SwapperScript>()) { swap.ChangeGameSpeed(DataFromAnimator); }
            }
        }
        else
        {
            gameObject.GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue(MyTitleScreen.GetOffsetGameSpeed(Offset) + "_" + MyTitleScreen.GetCurrentLanguage());
        }
    }

    /// <summary>
    /// Follows the same flow for auto-skip, with the same key pattern.
    /// </summary>
    void ChangeAutoSkip(AnimationEvent DataFromAnimator)
    {
        if (Parent)
        {
            MyTitleScreen.ChangeAutoSkip(DataFromAnimator.intParameter);
            foreach (SwapperScript swap in GetComponentsInChildren<SwapperScript>())
            {
                if (swap != GetComponent<SwapperScript>()) { swap.ChangeAutoSkip(DataFromAnimator); }
            }
        }
        else
        {
            gameObject.GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue(MyTitleScreen.GetOffsetAutoSkip(Offset) + "_" + MyTitleScreen.GetCurrentLanguage());
        }
    }
}
