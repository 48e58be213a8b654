using UnityEngine;

public class Fade : MonoBehaviour
{
    /// <summary>
    /// Stored as canvas alpha, the inverse of the screenAlpha passed to FadeTo.
    /// </summary>
    private float fadeTarget;
    private Canvas cv;
    private CanvasGroup cg;
    /// <summary>
    /// Sorting orders: 99 sits below the interface canvas, 32767 is the largest sorting order and
    /// covers it too.
    /// </summary>
    private int SO_ONLY_GAME = 99;
    private int SO_ENTIRE_SCREEN = 32767;

    /// <summary>
    /// Alpha change per second: 1 / fadeTime, so a 0.5 second fade moves 2 per second.
    /// </summary>
    private float fadeAmountPerSecond = 1.0f;


    void Awake()
    {
        cv = GetComponent<Canvas>();
        cg = GetComponent<CanvasGroup>();
    }

    // Update is called once per frame
    void Update()
    {
        if (fadeTarget != cg.alpha)
        {
            cg.alpha = Mathf.MoveTowards(cg.alpha, fadeTarget, fadeAmountPerSecond * Time.deltaTime);
        }
    }

    /// <summary>
    /// This will do a fade over time, either specific or instant.
    /// </summary>
    /// <param name="screenAlpha">Target alpha, > 0 allows background interaction.</param>
    /// <param name="fadeTimeInSeconds">Amount of time to it takes to happen, this is speed per second.</param>
    /// <param name="includeInterface">Include the "Interface" stacking plan to affect the main battle gui.</param>
    public void FadeTo(float screenAlpha, float fadeTimeInSeconds = 1.0f, bool includeInterface = false)
    {
        cv.sortingOrder = includeInterface ? SO_ENTIRE_SCREEN : SO_ONLY_GAME;
        // Overrides the interactable value FadeOut and FadeIn set just before this call, so only
        // screenAlpha decides it.
        if (screenAlpha == 0) { cg.interactable = true; }
        else { cg.interactable = false; }

        // Zero time sets alpha at once; otherwise the change happens across later Update calls.
        // screenAlpha 0.25 gives canvas alpha 0.75.
        if (fadeTimeInSeconds == 0)
        {
            cg.alpha = 1 - Mathf.Clamp01(screenAlpha);
            fadeTarget = cg.alpha;
        }
        else
        {
            fadeTarget = 1 - Mathf.Clamp01(screenAlpha);
            fadeAmountPerSecond = 1 / fadeTimeInSeconds;
        }
    }

    /// <summary>
    /// Fade to opaque with interactable group
    /// </summary>
    /// <param name="fadeTimeInSeconds">Amount of time to it takes to happen, this is speed per second</param>
    /// <param name="includeInterface">Include the "Interface" stacking plan to affect the main battle gui.</param>
    public void FadeOut(float fadeTimeInSeconds = 1.0f, bool includeInterface = false)
    {
        cg.interactable = true;
        FadeTo(0.0f, fadeTimeInSeconds, includeInterface);
    }

    /// <summary>
    /// Fade to translucent with noninteractable group
    /// </summary>
    /// <param name="fadeTimeInSeconds">Amount of time to it takes to happen, this is speed per second</param>
    /// <param name="includeInterface">Include the "Interface" stacking plan to affect the main battle gui.</param>
    public void FadeIn(float fadeTimeInSeconds = 1.0f, bool includeInterface = false)
    {
        cg.interactable = false;
        FadeTo(1.0f, fadeTimeInSeconds, includeInterface);
    }

    /// <summary>
    /// True while the canvas alpha has not yet reached the target.
    /// </summary>
    public bool IsActive()
    {
        return cg.alpha != fadeTarget;
    }
}
