/*
 * Handles an animation event that updates difficulty labels. The animator calls ChangeDifficulty
 * on the Parent instance with the new value in intParameter. That instance passes the value to
 * TitleScreenScript and then forwards the same event to every other active DifficultySwapperScript
 * in the scene. Each of the others relabels its Text with a localization key of difficulty plus
 * "_" plus language, and sets its child TMP text to the difficulty description.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultySwapperScript : MonoBehaviour
{
    public bool Parent;
    /// <summary>
    /// The position relative to the current difficulty that this label shows, passed to
    /// GetOffsetDifficulty.
    /// </summary>
    public int Offset;
    private TitleScreenScript MyTitleScreen;
    // Start is called before the first frame update
    void Start()
    {
        MyTitleScreen = FindObjectOfType<TitleScreenScript>();
    }

    void ChangeDifficulty(AnimationEvent DataFromAnimator)
    {
        if (Parent)
        {
            MyTitleScreen.ChangeDifficulty(DataFromAnimator.intParameter);
            foreach (DifficultySwapperScript swap in FindObjectsOfType<DifficultySwapperScript>())
            {
                if (swap != gameObject.GetComponent<DifficultySwapperScript>()) { swap.ChangeDifficulty(DataFromAnimator); }
            }
        }
        else
        {
            gameObject.GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue(MyTitleScreen.GetOffsetDifficulty(Offset) + "_" + MyTitleScreen.GetCurrentLanguage());

            TMPro.TextMeshProUGUI descriptionText = gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>();

            descriptionText.text = MyTitleScreen.GetOffsetDifficultyDesc(Offset);
        }
    }
}
