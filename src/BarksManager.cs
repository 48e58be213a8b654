using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One line a unit can bark, in AmountVariations wordings. Its localization keys are the unit's
/// display name, LocKey, "_" and a variation number from 1.
/// </summary>
[System.Serializable]
public class Bark
{
    public string LocKey;
    public int AmountVariations = 1;
    public BarkActionType BarkType;
    /// <summary>
    /// Empty makes the bark fit every detail of its type, such as every buff spell.
    /// </summary>
    public string ActionTypeDetails = "";
    [Tooltip("Minutes before this wording can be used again.")] public float Cooldown;
    /// <summary>
    /// Highest HP share, 0 to 1, at which the bark fits; backup barks keep 1.
    /// </summary>
    public float SelfHPCondition = 1.0f;
    public float TargetHPCondition = 1.0f;
}

/// <summary>
/// A unit's voice: its barks, bubble colour and voice clip. Unit_DisplayName must equal the
/// unit's displayName.
/// </summary>
[System.Serializable]
public class UnitVoice
{
    public string Unit_DisplayName;
    public List<Bark> UnitBarks = new List<Bark>();
    public Color SpeechBubbleColor = Color.white;
    public AudioClip VoiceClip;
}

/// <summary>
/// Originally containing the above variables, it felt necsesary to make this sepperate one as well, to allow for a singleton that has acess to all the above
/// information at once
/// </summary>
[System.Serializable]
public class IndividualBark
{
    public string LocKey;
    public string Unit_DisplayName;
    public Bark BaseBark;
    public float TimeBeforeAvailable;

}

public class BarksManager : Singleton<BarksManager>
{
    //Will be true after awake, let's the barks know they can go to work
    bool bReady = false;

    public List<UnitVoice> AllTheVoices;
    public List<IndividualBark> ListOfAllBarks;

    private void Awake()
    {
        //Define the List
        foreach(UnitVoice UV in AllTheVoices)
        {
            foreach(Bark B in UV.UnitBarks)
            {
                for(int z = 0; z < B.AmountVariations; z++)
                {
                    IndividualBark Variation = new IndividualBark();
                    // Keys are built as name, bark key, underscore and a variation from 1, e.g.
                    // variation index 0 becomes "_1".
                    Variation.LocKey = UV.Unit_DisplayName + B.LocKey + "_" + (z + 1);
                    Variation.Unit_DisplayName = UV.Unit_DisplayName;
                    Variation.BaseBark = B;
                    // -1 makes every bark available at once, since Time.time starts at 0.
                    Variation.TimeBeforeAvailable = -1;
                    ListOfAllBarks.Add(Variation);
                }
            }
        }

        bReady = true;
    }

    public List<IndividualBark> ListOfAvailableBarks(string UnitName, BarkActionType BAT, string ActionTypeDetails = "")
    {
        return ListOfAllBarks.FindAll(x => x.Unit_DisplayName == UnitName
                                        && x.BaseBark.BarkType == BAT
                                        && x.TimeBeforeAvailable <= Time.time
                                        && (x.BaseBark.ActionTypeDetails == string.Empty || x.BaseBark.ActionTypeDetails == ActionTypeDetails));
    }

    public void TimeStampBark(string receivedLocKey)
    {
        IndividualBark IB = ListOfAllBarks.Find(x => x.LocKey == receivedLocKey);
        // Cooldown is in minutes, so a cooldown of 2 blocks the line for 120 seconds.
        IB.TimeBeforeAvailable = Time.time + (IB.BaseBark.Cooldown * 60); //Converts minutes to seconds
    }

    /// <summary>
    /// Whenever an NPC wants to say something, they will call this function and feed it their Name + Action + Action Details - with the Name in case you need it later (For enemies)
    /// We will give it the Barktype returned by this function. This bark type will include the unit voice number, lower case by default
    /// Need to assign the correct unity UI to display it before you call this function
    /// </summary>
    /// <param name="ActionUnit"></param>
    /// <param name="BAT"></param>
    /// <param name="ActionTypeDetails"></param>
    /// <param name="SelfHPPercentage">1.0 = 100%, 0.75 = 75% from 0.76 to 0.99 counts as 3</param>
    /// <param name="TargetHPPercentage"></param>
    /// <returns></returns>
    public string GetBark(Unit ActionUnit, BarkActionType BAT, string ActionTypeDetails = "", float SelfHPPercentage = -1, float TargetHPPercentage = -1)
    {
        string ToReturn = string.Empty;
        if (bReady)
        {
            //Backup Barks are the best but, lowest scoring ones. They are always played back, so keep their selfHP condition at 100%. So from worst (10) to best(0) the score is 10 minus the SelfHPCondition and TargetHPCondition
            //Backup barks also take into account the action types, so if a backup bark specifies to apply during, "Reinforce", then it will get a 2 point bonus! This primarilly applies to buffs where one bark fits all.

            int BestScore = 0;
            int CurrentScore = 0;

            // Health is split into quarters rounded up, e.g. 0.8 becomes 4 and 0.5 becomes 2; the
            // default of -1 clamps to 0.
            int ConvertedSelfHPCondition = Mathf.CeilToInt(SelfHPPercentage * 4);
            ConvertedSelfHPCondition = Mathf.Min(4, Mathf.Max(0, ConvertedSelfHPCondition));
            int ConvertedTargetHPCondition = Mathf.CeilToInt(TargetHPPercentage * 4);
            ConvertedTargetHPCondition = Mathf.Min(4, Mathf.Max(0, ConvertedTargetHPCondition));

            Bark ChosenBark = null;


            List<IndividualBark> IndividualBarks = ListOfAvailableBarks(ActionUnit.displayName, BAT, ActionTypeDetails);



            foreach (IndividualBark Iterative in IndividualBarks)
            {
                int DetailsBonus = 0;
                float IterativeSHPC = Iterative.BaseBark.SelfHPCondition;
                // Bark conditions are truncated, not rounded up, so 0.99 counts as 3.
                int ConvertedIB_SHPCondition = (int)(IterativeSHPC * 4);
                float IterativeTHPC = Iterative.BaseBark.TargetHPCondition;
                int ConvertedIB_THPCondition = (int)(IterativeTHPC * 4);
                DetailsBonus += ((ActionTypeDetails == Iterative.BaseBark.ActionTypeDetails) ? 2 : 0);

                // Lower health conditions mean more specific barks and a higher score; matching
                // details add 2.
                CurrentScore = 10 - ConvertedIB_SHPCondition - ConvertedIB_THPCondition + DetailsBonus;
                // A bark qualifies only if the unit and target have at most its health bands; on
                // equal scores the later bark wins.
                if(ConvertedSelfHPCondition <= ConvertedIB_SHPCondition
                    && ConvertedTargetHPCondition <= ConvertedIB_THPCondition
                    && BestScore <= CurrentScore)
                {
                    BestScore = CurrentScore;
                    ChosenBark = Iterative.BaseBark;
                }
            }


            if(ChosenBark != null)
            {
                // A random variation is picked among those of the bark that passed the availability
                // check, so one still on cooldown is not repeated.
                List<IndividualBark> Variations = IndividualBarks.FindAll(x => x.BaseBark == ChosenBark);
                ToReturn = Variations[Random.Range(0, Variations.Count)].LocKey;
                // Only this variation's key goes on cooldown; others of the same bark stay
                // available.
                TimeStampBark(ToReturn);
            }
            else
            {
                string BarkTypeName = System.Enum.GetName(typeof(BarkActionType), BAT);
                // The fallback text is itself passed through localization and comes back with the
                // debug prefix if it is not a key.
                ToReturn = "No matching line found.\nGetBark(" + ActionUnit.displayName + ",\n" + BarkTypeName + ",\n" + ActionTypeDetails +", " + ConvertedSelfHPCondition +", "+ ConvertedTargetHPCondition+")";
            }
        }
        else
        {
            ToReturn = "Called Too Soon";
        }
        // Assumes a LocalizationManager instance exists by the time a bark is requested.
        return LocalizationManager.instance.GetLocalizedValue(ToReturn);
    }
}
