using UnityEngine;

[System.Serializable]
public class SpellEffect
{
    // Affectable Targets
    public enum TargetType
    {
        Target,
        Self
    }

    // Types of Spell Effects
    public enum EffectType
    {
        /// <summary>
        /// DirectDamage and Healing read potency; ApplyBuff and ApplyDebuff read applyEffect.
        /// </summary>
        DirectDamage,
        Healing,
        ApplyBuff,
        ApplyDebuff,
        DamageMana,
        RestoreMana,
        FocusTarget
    }

    // Element, used for reactions
    public enum EffectElement
    {
        None,
        Fire,
        Water,
        Earth,
        Wind,
        Lightning,
        Ice,
        Light,
        Dark
    }

    // Basic Information
    public EffectType type;
    /// <summary>
    /// Self applies to the caster rather than the chosen target.
    /// </summary>
    public TargetType target;
    /// <summary>
    /// None marks an effect with no element.
    /// </summary>
    public EffectElement element;

    // For Direct Damage,Healing
    [Tooltip("Potency for Direct Damage or Healing")] public float potency;

    // For Buffs or Debuffs
    [Tooltip("Buff or Debuff to Apply")] public BuffDebuff applyEffect;

    // Whether combat animations skip this effect
    [Tooltip("This component should be ignored by combatscape animations.")] public bool combatscapeIgnore;
}
