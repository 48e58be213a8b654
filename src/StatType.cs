/// <summary>
/// Every stat a unit can have. The four chance stats are percentages from 0 to 100; the threat
/// multiplier scales how much the AI wants to attack the unit, and is 1 when not given.
/// </summary>
public enum StatType
{
    HP,
    MP,
    Attack,
    Defense,
    Agility,
    Move,
    CriticalChance,
    DodgeChance,
    DoubleAttackChance,
    CounterAttackChance,
    ThreatMultiplier
}
