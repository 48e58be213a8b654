using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Starts a round by ordering all units by randomised agility, highest first.
/// </summary>
public class BeginRound : GameState
{
    public class ReverseSort : IComparer<float>
    {
        public int Compare(float a, float b)
        {
            // Equal values never count as the same key, so units with the same roll each keep
            // their place, the earlier one first.
            return a == b ? 1 : b.CompareTo(a);
        }
    }

    public BeginRound(StateMachine<GameState> parent) : base(parent)
    {        
    }

    public override void Tick()
    {
    }

    public override void Enter()
    {
        base.Enter();

        if (UnitManager.Instance.GetUnits().Count < 1)
        {
            Debug.LogWarning("Gameplay State Cancelled, No Units Available");
            stateMachine.ClearState();
            return;
        }

        List<Unit> turnOrder = new List<Unit>();

        SortedDictionary<float, Unit> dictUnitsBySortOrder = new SortedDictionary<float, Unit>(new ReverseSort());

        foreach (Unit unit in UnitManager.Instance.GetUnits())
        {
            //sortOrder = roll between 0.5 and 1.5 then multiply by unit's agility
            dictUnitsBySortOrder[(UnityEngine.Random.value + 0.5f) * unit.GetStat(StatType.Agility)] = unit;
        }

        foreach (KeyValuePair<float, Unit> item in dictUnitsBySortOrder)
        {
            turnOrder.Add(item.Value);
        }

        stateMachine.GetState<NextTurn>().Enter(turnOrder);
    }
}
