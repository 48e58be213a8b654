/*
 * Handles an animation event for text speed only. The Parent instance sets text speed on
 * TitleScreenScript from the event's intParameter and forwards the event to every other active
 * TextSpeedSwapperScript in the scene. Each of the others relabels its Text with the offset text
 * speed plus "_" plus the current language.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextSpeedSwapperScript : MonoBehaviour
{

    public bool Parent;
    public int Offset;
    private TitleScreenScript MyTitleScreen;
    // Start is called before the first frame update
    void Start()
    {
        MyTitleScreen = FindObjectOfType<TitleScreenScript>();
    }

    void ChangeTextSpeed(AnimationEvent DataFromAnimator)
    {
        if (Parent)
        {
            MyTitleScreen.ChangeTextSpeed(DataFromAnimator.intParameter);
            foreach (TextSpeedSwapperScript swap in FindObjectsOfType<TextSpeedSwapperScript>())
            {
                // Skipping this instance stops the Parent instance from recursing into itself
                // forever.
                if (swap != gameObject.GetComponent<TextSpeedSwapperScript>()) { swap.ChangeTextSpeed(DataFromAnimator); }
            }
        }
        else
        {
            gameObject.GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue(MyTitleScreen.GetOffsetTextSpeed(Offset) + "_" + MyTitleScreen.GetCurrentLanguage());
        }
    }
}
