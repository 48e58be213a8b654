namespace CombatSequence
{
    /// <summary>
    /// The outcome of one combat sequence action.
    /// </summary>
    public enum Result
    {
        Nothing,
        AttackHit,
        AttackMiss,
        AttackCritical,
        AttackMagic,
        DrainManaMagic,
        HealingMagic,
        RestoreManaMagic,
        BuffApplied,
        DebuffApplied,
        TargetFocusApplied
    }
}
