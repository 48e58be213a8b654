/// <summary>
/// The situations a unit can bark about. Each Bark is written for one of these.
/// </summary>
public enum BarkActionType
{
    None,
    MyTurn,
    Anticipation,
    Hype,
    Objection,
    ChangeOfPlans,
    KillShot,
    Opportunity,
    Leader,
    Attack,
    AttackedBy,
    DoubleAttack,
    Counter,
    Parry,
    AttackBlocked,
    GetHit,
    CastOffensiveSpell,
    CastSupportSpell,
    CastedOn,
    CastedOnSupprt,
    UseItem,
    ItemUsedAgainst,
    ItemUsedSupport
}
