/*
 * Each frame, turns held input into two shared static factors: Factor, a game speed around the
 * saved default, and ForwardOnlyFactor, a speed-up floored at the saved text speed.
 */
using UnityEngine;

public class TimeManipulationManager : MonoBehaviour
{

    private float[] TextSpeedPerSetting = {1,1.5f,2,11 };
    private float ForwardOnlyMinimum = 1f;
    public static float Factor = 1f;
    public static float ForwardOnlyFactor = 1f;

    private float[] GameSpeedPerSetting = { 1f, 1.2f, 1.6f };
    private float GameSpeedDefault = 1;

    void Start()
    {
        ForwardOnlyMinimum = TextSpeedPerSetting[PlayerPrefs.GetInt("LastTextSpeedPicked")];
        GameSpeedDefault = GameSpeedPerSetting[PlayerPrefs.GetInt ("LastGameSpeedPicked")];
    }

    void Update()
    {
        ForwardOnlyFactor = 1f;


        if (Input.GetButton("Submit") || Input.GetButton("Cancel"))
        {
           ForwardOnlyFactor = 5f;
        }
        if (Input.GetAxis("TimeManipulation") < 0)
        {
           // Fully negative axis leaves a quarter of the default, e.g. default 1.2 at -1 gives 1.2
           // - 0.9 = 0.3.
           Factor = GameSpeedDefault + Input.GetAxis("TimeManipulation")*0.75f*GameSpeedDefault;
           ForwardOnlyFactor = 1f;
        }
        else if (Input.GetAxis("TimeManipulation") > 0)
        {
           // Fully positive axis always reaches 4, e.g. 1.6 + 1 * (4 - 1.6) = 4, and the
           // forward-only factor reaches 11.
           Factor = GameSpeedDefault + (Input.GetAxis("TimeManipulation")) * (4f-GameSpeedDefault);
           ForwardOnlyFactor = 1f+Input.GetAxis("TimeManipulation")*10f;
        }
        else
        {
           Factor = GameSpeedDefault;
         
        }
        // Applied last, so the text-speed floor holds even while slowing time.
        ForwardOnlyFactor = Mathf.Max(ForwardOnlyFactor, ForwardOnlyMinimum);

    }
}
