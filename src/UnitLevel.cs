using UnityEngine;

/// <summary>
/// Experience rules. Each action's experience is worked out here; a unit's total for a round is
/// then clamped between minExpPerAction and maxExpPerAction, so even a miss gives a little.
/// </summary>
public static class UnitLevel
{
    /// <summary>
    /// Experience needed for one level; the rest carries over to the next.
    /// </summary>
    public const int expPerLevel = 100;

    public const int minExpPerAction = 1;
    public const int maxExpPerAction = 40;

    /// <summary>
    /// Dealing damage equal to the target's whole max HP, at equal levels.
    /// </summary>
    public const float expForFullDamage = 20f;
    /// <summary>
    /// Added when the target is left at 0 HP or below, at equal levels.
    /// </summary>
    public const float expForKill = 20f;
    /// <summary>
    /// Healing equal to the target's whole max HP.
    /// </summary>
    public const float expForFullHealing = 20f;
    /// <summary>
    /// Flat amount for a buff, debuff, focus or mana effect.
    /// </summary>
    public const float expForBuffDebuff = 10f;

    /// <summary>
    /// Share of the target's max HP dealt, plus a kill bonus, scaled by the level difference.
    /// Called after the damage is applied. Hitting your own side gives nothing.
    /// </summary>
    public static int CalculateExpForDamage(Unit attacker, Unit target, float potency)
    {
        if (attacker.team == target.team)
            return 0;

        float exp = HPShare(target, potency) * expForFullDamage;
        if (target.CurrentHP <= 0)
            exp += expForKill;

        // Each level the target is above the attacker adds 10%, each level below takes 10% off,
        // between half and double.
        exp *= Mathf.Clamp(1f + 0.1f * (target.level - attacker.level), 0.5f, 2f);

        return Mathf.FloorToInt(exp);
    }

    /// <summary>
    /// Share of the target's max HP healed. Healing the other side gives nothing.
    /// </summary>
    public static int CalculateExpForHealing(Unit healer, Unit target, float potency)
    {
        if (healer.team != target.team)
            return 0;

        return Mathf.FloorToInt(HPShare(target, potency) * expForFullHealing);
    }

    /// <summary>
    /// The same flat amount for any buff, debuff, focus or mana effect, whatever its potency.
    /// </summary>
    public static int CalculateExpForBuffDebuff(Unit caster, Unit target, float potency)
    {
        return Mathf.FloorToInt(expForBuffDebuff);
    }

    private static float HPShare(Unit target, float potency)
    {
        float maxHP = target.GetStat(StatType.HP, true);
        if (maxHP <= 0)
            return 0;

        return Mathf.Clamp01(potency / maxHP);
    }
}
