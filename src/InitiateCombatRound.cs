/*
 * Builds the list of combat events for one unit command and then hands it on. Enter turns an
 * attack, spell, item or defend command into CombatSequence.Action entries stored in
 * combatSequence. Attack hits, crits, dodges, double attacks and counters are rolled through
 * CreateSequenceAttackAction. Enter then checks every entry and its chained children. If any needs
 * the combat scene it enters ShowCombatScape with the list; otherwise Tick forwards the same list
 * to ResolveCombatRound once no chat bubble is on screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class InitiateCombatRound : GameState
{

    /// <summary>
    /// Events of the current round in play order. Spell and item effects on one unit hang off a
    /// single top-level entry through childAction.
    /// </summary>
    List<CombatSequence.Action> combatSequence;

    /// <summary>
    /// True only when every event in the round, children included, is flagged to skip the combat
    /// scene. It starts true and is recomputed at the end of each Enter.
    /// </summary>
    bool ignoreCombatscape = true;

    public InitiateCombatRound(StateMachine<GameState> parent) : base(parent)
    {

    }

    public override void Tick()
    {
        // Forwarding waits for on-screen chat to close. When the round needs the combat scene,
        // Enter has already handed it to ShowCombatScape and this flag is false, so Tick forwards
        // nothing.
        if (ignoreCombatscape && !Singleton<UserInterfaceManager>.Instance.ChatBubbleOnScreen())
        {
            stateMachine.GetState<ResolveCombatRound>().Enter(combatSequence);
        }
    }

    //Executes a combat round (consisting of a round potentially being comprised of several sequences of events)
    public void Enter(Unit activeUnit, Unit targetUnit, UnitAction action)
    {

        base.Enter();

        combatSequence = new List<CombatSequence.Action>();

        // Actors carry their own hp and mp copies so the loop below can tally damage and stop at a
        // knock-out. The defender is armed with its basic attack, which is what it counters with.
        CombatSequence.Actor attacker = new CombatSequence.Actor(activeUnit, activeUnit.CurrentHP, activeUnit.CurrentMP, action);
        CombatSequence.Actor defender = new CombatSequence.Actor(targetUnit, targetUnit.CurrentHP, targetUnit.CurrentMP, targetUnit.GetBasicAttack());

        //ATTACK ROUND
        if (action is AttackAction)
        {

            // Double-attack chance is a percent stat. A stat of 20 gives 0.2, so a roll below that
            // gives the attacker two attack rounds.
            bool defenderDoubleAttacked = Random.value < activeUnit.GetStat(StatType.DoubleAttackChance) / 100;

            int attackRounds = defenderDoubleAttacked ? 2 : 1;
            bool firstEvent = true;

            // Each pass adds one strike. A counter swaps the actors without using up a round, and
            // the next pass is the counter strike; after it the else branch swaps back and uses
            // the round. With two rounds and one counter the order is attack, counter, attack, and
            // a second counter roll may follow. The loop also stops as soon as either side's hp
            // reaches zero.
            while (attackRounds > 0 && attacker.hp > 0 && defender.hp > 0)
            {

                CombatSequence.Action sequenceAction = CreateSequenceAttackAction(attacker.unit, defender.unit, attacker.action);

                // A miss triples the defender's counter chance. A counter stat of 10 gives 0.1
                // normally and 0.3 after a miss.
                float penalty = 1f;
                if (sequenceAction.result == CombatSequence.Result.AttackMiss)
                {
                    penalty = 3f;
                }

                // Misses have potency 0, so they leave hp unchanged. lethal marks the strike that
                // brings hp to zero or below.
                defender.hp -= sequenceAction.potency;
                sequenceAction.lethal = defender.hp <= 0f;

                combatSequence.Add(sequenceAction);

                //Check if initial round and that the defender is not KO-ed already...
                if (firstEvent && Random.value < (defender.unit.GetStat(StatType.CounterAttackChance) * penalty) / 100 && defender.hp > 0)
                {

                    //... and if the defender is in range to counter...
                    bool inRange = false;
                    // A counter needs the attacker to stand on a tile inside the defender's
                    // basic-attack range, measured from the defender's location. If it does not,
                    // the successful roll is spent and the round is used up all the same.
                    List<MapTile> attackRange = Pathfinding.GetTargetRange(defender.unit.Location, defender.action.minRange, defender.action.maxRange);

                    foreach (MapTile tile in attackRange)
                    {

                        if (tile.GetUnit() == attacker.unit)
                        {
                            inRange = true;
                            break;
                        }

                    }

                    //... then make a counter attack...
                    if (inRange)
                    {
                        // Roles swap so the next pass makes the counter strike. Setting firstEvent
                        // to false keeps that strike from being countered in turn.
                        Util.Swap(ref attacker, ref defender);
                        firstEvent = false;
                    } else
                    {
                        attackRounds--;
                    }

                }
                else
                {

                    // Coming here right after a counter strike, the roles are swapped back so the
                    // original attacker leads the next round.
                    if (!firstEvent)
                    {
                        Util.Swap(ref attacker, ref defender);
                    }

                    firstEvent = true;
                    attackRounds--;

                }

            }

        }
        else if(action is SpellAction)
        {

            SpellAction spellAction = action as SpellAction;

            //Get the unit/units affected

            List<Unit> spellEffectRange = new List<Unit>();

            // Affected units are everyone within aoeSize of the target's location, filtered by
            // team relative to the caster. Any other filter value leaves the list empty, and the
            // spell adds no events.
            if(spellAction.targetFilter == UnitAction.TargetFilter.All)
            {
                spellEffectRange = Pathfinding.GetUnitsInRange(targetUnit.Location, 0, spellAction.aoeSize);
            } else if(spellAction.targetFilter == UnitAction.TargetFilter.Allies)
            {
                spellEffectRange = Pathfinding.GetUnitsInRange(targetUnit.Location, 0, spellAction.aoeSize).FindAll(x => x.team == activeUnit.team);
            } else if(spellAction.targetFilter == UnitAction.TargetFilter.Enemies)
            {
                spellEffectRange = Pathfinding.GetUnitsInRange(targetUnit.Location, 0, spellAction.aoeSize).FindAll(x => x.team != activeUnit.team);
            }

            foreach(Unit unitInRange in spellEffectRange)
            {

                //Go through spell effects and assign them to unit(s)

                CombatSequence.Action sequenceAction = null;
                // Tracks the last event built for this unit, so later effects chain under the
                // first one instead of becoming new top-level entries.
                CombatSequence.Action childSequenceAction = null;

                foreach (SpellEffect effect in spellAction.effects)
                {

                    // Self effects land on the caster but are still built once per unit in range.
                    // A self heal in a spell hitting three units therefore appears in three
                    // chains.
                    Unit unitToApplyEffectTo = effect.target == SpellEffect.TargetType.Self ? activeUnit : unitInRange;

                    switch (effect.type)
                    {

                        case SpellEffect.EffectType.DirectDamage:
                            sequenceAction = new CombatSequence.Action(activeUnit, unitToApplyEffectTo, spellAction, effect.potency, CombatSequence.Result.AttackMagic, effect.combatscapeIgnore);
                            break;

                        case SpellEffect.EffectType.DamageMana:
                            sequenceAction = new CombatSequence.Action(activeUnit, unitToApplyEffectTo, spellAction, effect.potency, CombatSequence.Result.DrainManaMagic, effect.combatscapeIgnore);
                            break;

                        case SpellEffect.EffectType.Healing:
                            sequenceAction = new CombatSequence.Action(activeUnit, unitToApplyEffectTo, spellAction, effect.potency, CombatSequence.Result.HealingMagic, effect.combatscapeIgnore);
                            break;

                        case SpellEffect.EffectType.RestoreMana:
                            sequenceAction = new CombatSequence.Action(activeUnit, unitToApplyEffectTo, spellAction, effect.potency, CombatSequence.Result.RestoreManaMagic, effect.combatscapeIgnore);
                            break;

                        case SpellEffect.EffectType.ApplyBuff:
                            sequenceAction = new CombatSequence.Action(activeUnit, unitToApplyEffectTo, spellAction, 0, CombatSequence.Result.BuffApplied, effect.combatscapeIgnore);
                            break;

                        case SpellEffect.EffectType.ApplyDebuff:
                            sequenceAction = new CombatSequence.Action(activeUnit, unitToApplyEffectTo, spellAction, 0, CombatSequence.Result.DebuffApplied, effect.combatscapeIgnore);
                            break;

                        case SpellEffect.EffectType.FocusTarget:
                            // FocusTarget always goes to the unit in range, ignoring the Self
                            // target type.
                            sequenceAction = new CombatSequence.Action(activeUnit, unitInRange, spellAction, 0, CombatSequence.Result.TargetFocusApplied, effect.combatscapeIgnore);
                            break;

                        // Effect types without a case skip the linking below, so the chain keeps
                        // its previous tail.
                        default:
                            //None was selected
                            continue;

                    }

                    // The first effect built for a unit becomes a top-level entry. Each later one
                    // is linked as the child of the one before, giving one chain per unit.
                    if (childSequenceAction == null)
                    {
                        combatSequence.Add(sequenceAction);
                    } else
                    {
                        childSequenceAction.childAction = sequenceAction;
                    }

                    childSequenceAction = sequenceAction;

                }
            }

        }
        else if(action is DefendAction)
        {
            // Defending adds a single no-effect event flagged to skip the combat scene, so on its
            // own it always goes through Tick.
            combatSequence.Add(new CombatSequence.Action(activeUnit, targetUnit, action, 0, CombatSequence.Result.Nothing, true));
        }
        else if(action is ItemAction)
        {

            ItemAction itemAction = action as ItemAction;
            // Items reuse the spell path with the item's on-use spell, but the events record the
            // item action rather than the spell.
            SpellAction spellAction = itemAction.spellOnUse;

            //Get the unit/units affected

            List<Unit> spellEffectRange = new List<Unit>();

            if (spellAction.targetFilter == UnitAction.TargetFilter.All)
            {
                spellEffectRange = Pathfinding.GetUnitsInRange(targetUnit.Location, 0, spellAction.aoeSize);
            }
            else if (spellAction.targetFilter == UnitAction.TargetFilter.Allies)
            {
                spellEffectRange = Pathfinding.GetUnitsInRange(targetUnit.Location, 0, spellAction.aoeSize).FindAll(x => x.team == activeUnit.team);
            }
            else if (spellAction.targetFilter == UnitAction.TargetFilter.Enemies)
            {
                spellEffectRange = Pathfinding.GetUnitsInRange(targetUnit.Location, 0, spellAction.aoeSize).FindAll(x => x.team != activeUnit.team);
            }

            foreach (Unit unitInRange in spellEffectRange)
            {

                //Go through spell effects and assign them to unit(s)

                CombatSequence.Action sequenceAction = null;
                CombatSequence.Action childSequenceAction = null;

                foreach (SpellEffect effect in spellAction.effects)
                {

                    Unit unitToApplyEffectTo = effect.target == SpellEffect.TargetType.Self ? activeUnit : unitInRange;

                    switch (effect.type)
                    {

                        case SpellEffect.EffectType.DirectDamage:
                            sequenceAction = new CombatSequence.Action(activeUnit, unitToApplyEffectTo, itemAction, effect.potency, CombatSequence.Result.AttackMagic, effect.combatscapeIgnore);
                            break;

                        case SpellEffect.EffectType.Healing:
                            sequenceAction = new CombatSequence.Action(activeUnit, unitToApplyEffectTo, itemAction, effect.potency, CombatSequence.Result.HealingMagic, effect.combatscapeIgnore);
                            break;

                        case SpellEffect.EffectType.ApplyBuff:
                            sequenceAction = new CombatSequence.Action(activeUnit, unitToApplyEffectTo, itemAction, 0, CombatSequence.Result.BuffApplied, effect.combatscapeIgnore);
                            break;

                        case SpellEffect.EffectType.ApplyDebuff:
                            sequenceAction = new CombatSequence.Action(activeUnit, unitToApplyEffectTo, itemAction, 0, CombatSequence.Result.DebuffApplied, effect.combatscapeIgnore);
                            break;

                        case SpellEffect.EffectType.DamageMana:
                            sequenceAction = new CombatSequence.Action(activeUnit, unitToApplyEffectTo, itemAction, effect.potency, CombatSequence.Result.DrainManaMagic, effect.combatscapeIgnore);
                            break;

                        case SpellEffect.EffectType.RestoreMana:
                            sequenceAction = new CombatSequence.Action(activeUnit, unitToApplyEffectTo, itemAction, effect.potency, CombatSequence.Result.RestoreManaMagic, effect.combatscapeIgnore);
                            break;

                        case SpellEffect.EffectType.FocusTarget:
                            sequenceAction = new CombatSequence.Action(activeUnit, unitInRange, itemAction, 0, CombatSequence.Result.TargetFocusApplied, effect.combatscapeIgnore);
                            break;

                        default:
                            //None was selected
                            continue;

                    }

                    if (childSequenceAction == null)
                    {
                        combatSequence.Add(sequenceAction);
                    }
                    else
                    {
                        childSequenceAction.childAction = sequenceAction;
                    }

                    childSequenceAction = sequenceAction;

                }
            }

        }

        //Figure out if any of the combat sequences don't use combatscape, and thus don't need to enable it all
        ignoreCombatscape = true;

        for (int sequence = 0; sequence < combatSequence.Count; sequence++)
        {

            // Each top-level entry and every child down its chain must be flagged; one unflagged
            // event turns the combat scene on for the whole round. An empty list leaves the flag
            // true.
            ignoreCombatscape = ignoreCombatscape && combatSequence[sequence].combatscapeIgnore;

            CombatSequence.Action childAction = combatSequence[sequence];

            //Doesn't run the first parent iteration
            while (childAction.childAction != null)
            {
                ignoreCombatscape = ignoreCombatscape && childAction.childAction.combatscapeIgnore;
                childAction = childAction.childAction;
            }

        }

        if (!ignoreCombatscape)
        {
            // Only the combat-scene path is started from here; the other path waits for Tick.
            stateMachine.GetState<ShowCombatScape>().Enter(activeUnit, targetUnit, action, combatSequence);
        }

    }

    /// <summary>
    /// One Random.value roll is compared with both thresholds, so a single roll decides crit, miss
    /// or hit. Throws for any action that is not an AttackAction.
    /// </summary>
    public CombatSequence.Action CreateSequenceAttackAction(Unit attacker, Unit defender, UnitAction action)
    {
        if (!(action is AttackAction))
        {
            throw new System.ArgumentException("Passed non-attack animation to attack builder");
        }

        AttackAction attackAction = action as AttackAction;

        float random = Random.value;
        float potency = 0;

        // critChance holds the roll threshold to beat, not the chance itself. A 10 percent crit
        // stat gives 0.9, and any roll above 0.9 crits.
        float critChance = 1.0f - attacker.GetStat(StatType.CriticalChance) / 100f;
        float dodgeChance = defender.GetStat(StatType.DodgeChance) / 100f;
        float attackMultiplier = 1.25f;
        float damageMultiplier = 1.0f;

        if (defender.GetClass().IsSurvivor)
        {
            // The survivor doubles dodge at or below half HP and triples it at or below a quarter.
            if (defender.CurrentHP / defender.GetStat(StatType.HP) <= 0.25f)
            {
                dodgeChance *= 3;
            }
            else if (defender.CurrentHP / defender.GetStat(StatType.HP) <= 0.5f)
            {
                dodgeChance *= 2;
            }
        }

        if (attacker.GetClass().IsScrapper)
        {
            // Below half HP a scrapper deals 1.25 times damage with 1.25 times its crit stat; at a
            // quarter or below both become 1.5. A crit stat of 10 becomes 15, giving a threshold
            // of 0.85.
            if (attacker.CurrentHP / attacker.GetStat(StatType.HP) <= 0.25f)
            {
                damageMultiplier = 1.5f;
                critChance = 1.0f - attacker.GetStat(StatType.CriticalChance) * 1.5f / 100f; //Doesn't stack with stat card bonus or anything, just works around it
            }
            else if (attacker.CurrentHP / attacker.GetStat(StatType.HP) <= 0.5f)
            {
                damageMultiplier = 1.25f;
                critChance = 1.0f - attacker.GetStat(StatType.CriticalChance) * 1.25f / 100f;
            }
        }

        if (attacker.GetClass().IsAssassin)
        {
            if (defender.CurrentHP / defender.GetStat(StatType.HP) <= 0.5f)
            {
                // The threshold is fixed at 0.05, so against a defender at half HP or below any
                // roll above 0.05 crits. Those crits use a 1.5 attack factor instead of 1.25.
                critChance = 0.05f;
                attackMultiplier += 0.25f;
            }
        }

        // Crit is tested before dodge, so a high roll crits even against a high dodge chance.
        // Dodge only applies to rolls at or below the crit threshold.
        if (random > critChance)
        {

            // Example: potency 20, multipliers 1 and 1.25 and defense 5 give 25 - 5 = 20, and a
            // land effect of 0.2 cuts that to 16. The clamp keeps the result within 1 to 999
            // before it is rounded down.
            potency = attackAction.GetPotency(attacker) * damageMultiplier * attackMultiplier - defender.GetStat(StatType.Defense);

            potency *= 1 - defender.Location.type.landEffect;
            potency = Mathf.Floor(Mathf.Clamp(potency, 1, 999));

            return new CombatSequence.Action(attacker, defender, action, potency, CombatSequence.Result.AttackCritical);

        }
        else if (random < dodgeChance)
        {
            return new CombatSequence.Action(attacker, defender, action, 0, CombatSequence.Result.AttackMiss);
        }
        else
        {

            // Normal hits drop the 1.25 attack factor. With the same numbers, 20 - 5 = 15, then 12
            // after a 0.2 land effect.
            potency = attackAction.GetPotency(attacker) * damageMultiplier - defender.GetStat(StatType.Defense);

            potency *= 1 - defender.Location.type.landEffect;
            potency = Mathf.Floor(Mathf.Clamp(potency, 1, 999));

            return new CombatSequence.Action(attacker, defender, action, potency, CombatSequence.Result.AttackHit);

        }
    }

}
