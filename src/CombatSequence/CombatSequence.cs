/*
 * Holds plain data for combat. Action records one step: who acts on whom, with which action, how
 * strongly and with what result. Actor pairs a unit with hp, mp and the action it uses.
 */
using UnityEngine;

namespace CombatSequence
{
    public class Action
    {
        public Unit unit;
        public Unit target;
        public UnitAction action;
        public float potency;
        public Result result;
        public bool combatscapeIgnore;
        public bool lethal;

        /// <summary>
        /// Nested actions that happen as the result of this action.
        /// </summary>
        public Action childAction;

        public Action(Unit unit, Unit target, UnitAction action, float potency, Result result, bool combatscapeIgnore = false, bool lethal = false)
        {
            this.unit = unit;
            this.target = target;
            this.action = action;
            this.potency = potency;
            this.result = result;
            this.combatscapeIgnore = combatscapeIgnore;
            this.lethal = lethal;
        }
    }

    public class Actor
    {
        public Unit unit;
        /// <summary>
        /// These values are kept apart from the unit's own stats and are set by the constructor.
        /// </summary>
        public float hp;
        public float mp;
        public UnitAction action;

        public Actor(Unit unit, float hp, float mp, UnitAction action)
        {
            this.unit = unit;
            this.hp = hp;
            this.mp = mp;
            this.action = action;
        }
    }
}
