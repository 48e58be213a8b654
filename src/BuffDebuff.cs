using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Buff Debuff", menuName = "Game Assets/Spells/Buff or Debuff", order = 1)]
public class BuffDebuff : ScriptableObject
{
    /// <summary>
    /// Represents an expiration tick of this effect by a unit.
    /// Temporary effects will decrement by ticking.
    /// </summary>
    public void Tick(Unit u)
    {
        // Negative durations stay as they are, so a permanent effect never expires.
        if (duration > 0)
            duration--;

        if (type == BuffType.Damage)
        {
            Debug.Log("DoT Tick: -" + potency);
            // Damage is not clamped, so HP can go below zero here.
            u.CurrentHP -= potency;
        }
        else if (type == BuffType.Healing)
        {
            // The after value is computed the same way as the assignment below, so the log
            // matches.
            Debug.Log("Regen Tick: +" + potency + " HP Before: " + u.CurrentHP + " HP After: " + Mathf.Clamp(u.CurrentHP + potency, 0, u.GetStat(StatType.HP)));
            // Healing is capped at the HP stat and floored at zero.
            u.CurrentHP = Mathf.Clamp(u.CurrentHP + potency, 0, u.GetStat(StatType.HP));
        }
    }

    /// <summary>
    /// Check to see if this effect is expired and should be removed.
    /// </summary>
    /// <returns></returns>
    public bool Expired()
    {
        // Only exactly zero expires; -1 marks a permanent effect.
        if (duration == 0)
            return true;

        return false;
    }

    /// <summary>
    /// Returns if the unit should be able to perform their desired action.
    /// </summary>
    /// <returns></returns>
    public bool AllowAction()
    {
        if (type == BuffType.Sleep)
            return false;

        else if (type == BuffType.Paralysis)
            return Random.Range(0, 100) > potency;

        return true;
    }

    /// <summary>
    /// Returns if a unit is able to cast other spells while having this buff.
    /// </summary>
    /// <returns></returns>
    public bool PreventSpellcasting()
    {
        return (type == BuffType.Silence);
    }

    public enum BuffType
    {
        Generic,
        Damage,
        Healing,
        Sleep,
        Paralysis,
        Silence,
        Stats,
        TempHp,
        Reraise
    }
    #region parameters

    [Header("Basic Information")]
    public string displayName = string.Empty;
    public Sprite icon;
    public Color iconColor = Color.white;
    [Tooltip("Duration in turns before expiry (-1 for permanant).")] public int duration = -1;
    /// <summary>
    /// Nothing in this class decrements charges.
    /// </summary>
    [Tooltip("Number of uses before expiry (-1 for infinite).")] public int charges = -1;

    [Header("Combat Information")]
    public BuffType type;
    /// <summary>
    /// Read as flat HP for damage and healing ticks, and as a 0..100 percent block chance for
    /// paralysis.
    /// </summary>
    [Tooltip("Effectiveness of component (damage, or activation chance).")] public float potency;
    public bool cureable;

    [Tooltip("For Stat Buffs or debuffs")] public List<StatModifier> stats = new List<StatModifier>();
    #endregion

}
