using UnityEngine;

[CreateAssetMenu(fileName = "New Basic Attack", menuName = "Game Assets/Actions/Basic Attack", order = 1)]
public class AttackAction : UnitAction
{
    // Get the action's potency for a specific unit.
    public float GetPotency(Unit u)
    {
        // Potency is the unit's current Attack stat, with no other scaling.
        return u.GetStat(StatType.Attack);
    }
}
