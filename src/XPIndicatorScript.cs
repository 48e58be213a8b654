/*
 * Moves itself to a unit's tile and shows three labels: a level-up label, an XP gain label for
 * player units only, and a stat gains label whose text is typed out one character at a time in
 * Update. ShowLevelIncrease builds the full text and sets the reveal state, Update appends
 * characters until the text ends and then fires the Hide trigger, and DoneAllAnimations reports
 * true only once all three labels are inactive.
 */
using UnityEngine;

public class XPIndicatorScript : MonoBehaviour
{
    public GameObject LevelUpText;
    public GameObject XPGainText;
    public GameObject StatUpText;

    public Unit UnitBeingAffected;

    public int XPBeingAdded;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Each step waits 0.042 seconds divided by TimeManipulationManager.Factor after the last
        // tick, so a larger factor types faster.
        if (LUPVisible && (Time.time - LUPTimeSinceLastTick >= 0.042f / TimeManipulationManager.Factor))
        {
            TMPro.TextMeshPro LUT = StatUpText.GetComponent<TMPro.TextMeshPro>();
            // Spaces and line breaks are appended without resetting the tick time, so a space
            // costs no wait and the next character can follow on the next frame.
            if (LevelUpDetails.Substring(LUPProgress, 1) == " ")
            {
                LUT.text += " ";
            }
            else
            if (LevelUpDetails.Substring(LUPProgress, 1) == "\n")
            {
                LUT.text += "\n";
                // Pushing the tick time forward delays the next character; with Factor 1, a line
                // break holds about 0.46 seconds after the previous visible character.
                LUPTimeSinceLastTick += 0.42f / TimeManipulationManager.Factor; //Just pause a bit longer on new lines
            }
            else
            {
                LUT.text += LevelUpDetails[LUPProgress];
                LUPTimeSinceLastTick = Time.time;
            }
            LUPProgress++;
            if (LUPProgress == LevelUpDetails.Length)
            {
                // Stopping at the last index keeps Update from reading past the end of the text.
                LUPVisible = false;
                StatUpText.GetComponent<Animator>().SetTrigger("Hide");
            }
        }
    }

    void MoveToUnit(Unit LeveledUnit)
    {
        UnitBeingAffected = LeveledUnit;
        gameObject.transform.SetPositionAndRotation(UnitBeingAffected.Location.transform.position, UnitBeingAffected.Location.transform.rotation);
    }

    public void ShowLevelUp(Unit LeveledUnit)
    {
        MoveToUnit(LeveledUnit);
        LevelUpText.SetActive(true);
    }

    public void ShowXPGain(Unit UnitGainingXP, int XpGained)
    {
        // Units that are not on the player team get no XP label at all.
        if (UnitGainingXP.team == Unit.Team.Player)
        {
            XPBeingAdded = XpGained;
            MoveToUnit(UnitGainingXP);
            TMPro.TextMeshPro UIText = XPGainText.GetComponent<TMPro.TextMeshPro>();
            UIText.text = "+" + XPBeingAdded + " XP";
            XPGainText.SetActive(true);
        }
    }

    string LevelUpDetails;
    int LUPProgress;
    bool LUPVisible = false;
    float LUPTimeSinceLastTick = 0;

    public void ShowLevelIncrease(float HPGained = 0, float MPGained = 0, float ATKGained = 0, float DEFGained = 0, float AGIGained = 0, string NewSpell = "")
    {
        TMPro.TextMeshPro UIText = StatUpText.GetComponent<TMPro.TextMeshPro>();
        string Details = "\n";
        if (HPGained > 0)
            Details += "\n+" + ((int)HPGained) + " HP";
        if (MPGained > 0)
            Details += "\n+" + ((int)MPGained) + " MP";
        if(ATKGained > 0)
            Details += "\n+" + ((int)ATKGained) + " ATK";
        if(DEFGained > 0)
            Details += "\n+" + ((int)DEFGained) + " DEF";
        if(AGIGained > 0)
            Details += "\n+" + ((int)AGIGained) + " AGI";
        if (NewSpell != string.Empty)
            Details += "\n" + "Spell: " + NewSpell;
        UIText.text = "\n";
        LevelUpDetails = Details;
        // Index 0 is the leading line break already placed in the label, so the reveal starts at
        // index 1.
        LUPProgress = 1;
        LUPTimeSinceLastTick = Time.time;
        // Details starts as a single line break, so a length above 1 means at least one stat or a
        // spell was added; with no gains nothing is typed.
        LUPVisible = Details.Length > 1;
        StatUpText.SetActive(true);
        // With nothing to reveal the label hides at once, as at the end of a reveal.
        if (!LUPVisible)
            StatUpText.GetComponent<Animator>().SetTrigger("Hide");
    }

    public bool DoneAllAnimations()
    {
        // A label counts as finished only once it is no longer active itself.
        if (StatUpText.activeSelf == true)
        {
            return false;
        }
        if (XPGainText.activeSelf == true)
        {
            return false;
        }
        if (LevelUpText.activeSelf == true)
        {
            return false;
        }
        return true;
    }
}
