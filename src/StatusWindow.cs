/*
 * Shows a unit's stats in Text fields on a CanvasGroup, and Start hides the group. LoadUnit writes
 * each stat either as a single total or as base plus bonus. It also sets the experience row and
 * the class details text.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusWindow : MonoBehaviour
{

    /// <summary>
    /// These references are assigned in the inspector. Awake checks every Text field here, but it
    /// does not check xpHolder.
    /// </summary>
    [HeaderAttribute("UI Field References")]
    [SerializeField] private Text atkValue;
    [SerializeField] private Text defValue;
    [SerializeField] private Text agiValue;
    [SerializeField] private Text movValue;
    [SerializeField] private Text critValue;
    [SerializeField] private Text doubleValue;
    [SerializeField] private Text parryValue;
    [SerializeField] private Text counterValue;
    [SerializeField] private Text xpValue;
    [SerializeField] private Text detailsBlock;
    /// <summary>
    /// LoadUnit shows or hides this whole row, depending on whether the unit's class has a static
    /// level.
    /// </summary>
    [SerializeField] private GameObject xpHolder;

    /// <summary>
    /// This check only logs an error; nothing stops LoadUnit from running with missing fields
    /// later.
    /// </summary>
    private void Awake()
    {
        if (!atkValue || !defValue || !agiValue || !movValue || !critValue || !doubleValue
            || !parryValue || !counterValue || !xpValue || !detailsBlock)
        {
            Debug.LogError("StatusWindow values not set.");
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        Show(false);
    }

    /// <summary>
    /// Setting alpha to 0 hides the window. blocksRaycasts is left as it is.
    /// </summary>
    public void Show(bool enabled)
    {
        var group = GetComponent<CanvasGroup>();
        if (enabled)
        {
            group.alpha = 1;
            group.interactable = true;
        }
        else
        {
            group.alpha = 0;
            group.interactable = false;
        }
    }

    //bad old code, but works.
    public void LoadUnit(Unit unit)
    {
        // The eight blocks below all follow one pattern. GetStat(type, true) gives the total,
        // GetStat(type, false) gives the base, and the difference decides the format.
        float total = 0;
        float org = 0;
        float diff = 0;
        Text working = null;
        // With no unit, the fields keep whatever they last showed.
        if (!unit) return;

        working = atkValue;
        total = unit.GetStat(StatType.Attack, true);
        org = unit.GetStat(StatType.Attack, false);
        diff = total - org;
        // Equal values show only the total, in white. If the total is 12 and the base is 10, the
        // field shows "10 + 2" in green. If the total is 8 and the base is 10, it shows "10 + -2",
        // also in green.
        if (diff == 0) { working.text = total.ToString(); working.color = new Color(1, 1, 1, 1); }
        else { working.text = org.ToString() + " + " + diff.ToString(); working.color = new Color(0, 1, 0.3f, 1); }

        working = defValue;
        total = unit.GetStat(StatType.Defense, true);
        org = unit.GetStat(StatType.Defense, false);
        diff = total - org;
        if (diff == 0) { working.text = total.ToString(); working.color = new Color(1, 1, 1, 1); }
        else { working.text = org.ToString() + " + " + diff.ToString(); working.color = new Color(0, 1, 0.3f, 1); }

        working = agiValue;
        total = unit.GetStat(StatType.Agility, true);
        org = unit.GetStat(StatType.Agility, false);
        diff = total - org;
        if (diff == 0) { working.text = total.ToString(); working.color = new Color(1, 1, 1, 1); }
        else { working.text = org.ToString() + " + " + diff.ToString(); working.color = new Color(0, 1, 0.3f, 1); }

        working = movValue;
        total = unit.GetStat(StatType.Move, true);
        org = unit.GetStat(StatType.Move, false);
        diff = total - org;
        if (diff == 0) { working.text = total.ToString(); working.color = new Color(1, 1, 1, 1); }
        else { working.text = org.ToString() + " + " + diff.ToString(); working.color = new Color(0, 1, 0.3f, 1); }

        working = critValue;
        total = unit.GetStat(StatType.CriticalChance, true);
        org = unit.GetStat(StatType.CriticalChance, false);
        diff = total - org;
        if (diff == 0) { working.text = total.ToString(); working.color = new Color(1, 1, 1, 1); }
        else { working.text = org.ToString() + " + " + diff.ToString(); working.color = new Color(0, 1, 0.3f, 1); }
        
        working = doubleValue;
        total = unit.GetStat(StatType.DoubleAttackChance, true);
        org = unit.GetStat(StatType.DoubleAttackChance, false);
        diff = total - org;
        if (diff == 0) { working.text = total.ToString(); working.color = new Color(1, 1, 1, 1); }
        else { working.text = org.ToString() + " + " + diff.ToString(); working.color = new Color(0, 1, 0.3f, 1); }

        // The parry field is filled from StatType.DodgeChance.
        working = parryValue;
        total = unit.GetStat(StatType.DodgeChance, true);
        org = unit.GetStat(StatType.DodgeChance, false);
        diff = total - org;
        if (diff == 0) { working.text = total.ToString(); working.color = new Color(1, 1, 1, 1); }
        else { working.text = org.ToString() + " + " + diff.ToString(); working.color = new Color(0, 1, 0.3f, 1); }
        
        working = counterValue;
        total = unit.GetStat(StatType.CounterAttackChance, true);
        org = unit.GetStat(StatType.CounterAttackChance, false);
        diff = total - org;
        if (diff == 0) { working.text = total.ToString(); working.color = new Color(1, 1, 1, 1); }
        else { working.text = org.ToString() + " + " + diff.ToString(); working.color = new Color(0, 1, 0.3f, 1); }

        // The row is hidden for classes whose staticLevel is set. The next line still writes the
        // experience value either way.
        xpHolder.SetActive(!unit.GetClass().staticLevel);
        xpValue.text = unit.GetExperience().ToString();

        // The details block shows the class's classSpecials text as it is stored, with no
        // localization lookup.
        detailsBlock.text = unit.GetClass().classSpecials;
    }
}
