/*
 * Applies a finished combat sequence to the units in it, then waits before handing control back to
 * NextTurn. Enter walks each top-level action and its chain of child actions, changing HP, MP,
 * buffs or AI focus and adding up experience per acting unit; an action named "Escape" ends combat
 * at once. It then charges the first caster's MP or uses up a consumable, grants clamped
 * experience and level-up bonuses to living units, and calls Die on units at zero HP or below.
 * Tick polls the XP indicator and enters NextTurn with null, so NextTurn keeps its current turn
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Processes damage made in combat
/// </summary>
public class ResolveCombatRound : GameState
{
	/// <summary>
	/// Looked up once, on the first Enter that finds it null, and reused by Tick to know when the
	/// indicator animations are done.
	/// </summary>
	XPIndicatorScript XPIndicatorSCR;
	/// <summary>
	/// Set only when Enter called Die on some unit; it makes Tick hold the transition until 1.3
	/// seconds have passed since Enter.
	/// </summary>
	bool waitOnUnitDeath = false; //A failsafe incase anims don't trigger the return correctly
	float resolveStartTime;

	public ResolveCombatRound(StateMachine<GameState> parent) : base(parent) {}

	public void Enter(List<CombatSequence.Action> combatSequence)
	{
		base.Enter();
		resolveStartTime = Time.time;
		waitOnUnitDeath = false;
		// Reads index 0 with no check, so the sequence must hold at least one action; only that
		// first unit's animator is reset.
		Animator animator = combatSequence[0].unit.GetComponent<Animator>();
		if (animator)
		{
			animator.SetFloat("Activated", 0.0f);
			animator.SetBool("IsActiveUnit", false);
			animator.SetTrigger("FaceDown");
		}

		Dictionary<Unit, int> expEarned = new Dictionary<Unit, int>();
		Debug.Log("Combat Start!");

		//Apply damage and other affects
		for (int i = 0; i < combatSequence.Count; i++)
		{
			// Each top-level action can carry a chain through childAction, and every link is
			// applied in order.
			for (CombatSequence.Action attack = combatSequence[i]; attack != null; attack = attack.childAction)
			{
				//Check if target fled
				if (attack.action.name == "Escape")
				{
					stateMachine.GetState<CombatComplete>().Enter(CombatComplete.EndResult.Escape);
					return;
				}

				// Debug string
				Debug.Log(string.Format("{0}! {1} {2} {3} for {4} damage.",
					attack.result.ToString(),
					attack.unit.displayName,
					attack.action.actionDescription,
					attack.target.displayName,
					attack.potency
				));

				// Give friendly units credit for actions that take place
				switch (attack.result)
				{
					// All four results subtract potency from HP without clamping, so HP can drop
					// below zero; the death pass at the end catches it.
					case CombatSequence.Result.AttackHit:
					case CombatSequence.Result.AttackCritical:
					case CombatSequence.Result.AttackMiss:
					case CombatSequence.Result.AttackMagic:
						attack.target.CurrentHP -= attack.potency;
						// Experience piles up per acting unit across the whole sequence, so two
						// hits worth 3 and 4 give that unit 7 before clamping.
						expEarned[attack.unit] =
							(expEarned.ContainsKey(attack.unit) ? expEarned[attack.unit] : 0)
							+ UnitLevel.CalculateExpForDamage(attack.unit, attack.target, attack.potency);
						break;
					case CombatSequence.Result.DrainManaMagic:
						attack.target.CurrentMP -= attack.potency;
						expEarned[attack.unit] =
							(expEarned.ContainsKey(attack.unit) ? expEarned[attack.unit] : 0)
							+ UnitLevel.CalculateExpForBuffDebuff(attack.unit, attack.target, attack.potency);
						break;
					case CombatSequence.Result.HealingMagic:
						// Healing is capped at the target's max HP; with 18 of 25 HP and potency
						// 10, the target ends at 25.
						attack.target.CurrentHP = Mathf.Clamp(attack.target.CurrentHP + attack.potency, 0, attack.target.GetStat(StatType.HP, true));
						expEarned[attack.unit] =
							(expEarned.ContainsKey(attack.unit) ? expEarned[attack.unit] : 0)
							+ UnitLevel.CalculateExpForHealing(attack.unit, attack.target, attack.potency);
						break;
					case CombatSequence.Result.RestoreManaMagic:
						attack.target.CurrentMP = Mathf.Clamp(attack.target.CurrentMP + attack.potency, 0, attack.target.GetStat(StatType.MP, true));
						expEarned[attack.unit] =
							(expEarned.ContainsKey(attack.unit) ? expEarned[attack.unit] : 0)
							+ UnitLevel.CalculateExpForBuffDebuff(attack.unit, attack.target, attack.potency);
						break;
					case CombatSequence.Result.BuffApplied:
						// Item actions carry their effect through spellOnUse, and the buff applied
						// is the first ApplyBuff entry in that spell's effects.
						SpellAction spell =
							attack.action is SpellAction ? (SpellAction)attack.action : ((ItemAction)attack.action).spellOnUse;
						attack.target.AddBuffOrDebuff(
							spell.effects[spell.effects.FindIndex(x => x.type == SpellEffect.EffectType.ApplyBuff)].applyEffect
						);
						expEarned[attack.unit] =
							(expEarned.ContainsKey(attack.unit) ? expEarned[attack.unit] : 0)
							+ UnitLevel.CalculateExpForBuffDebuff(attack.unit, attack.target, attack.potency);
						break;
					case CombatSequence.Result.DebuffApplied:
						spell = 
							attack.action is SpellAction ? (SpellAction)attack.action : ((ItemAction)attack.action).spellOnUse;
						attack.target.AddBuffOrDebuff(
							spell.effects[spell.effects.FindIndex(x => x.type == SpellEffect.EffectType.ApplyDebuff)].applyEffect
						);
						expEarned[attack.unit] =
							(expEarned.ContainsKey(attack.unit) ? expEarned[attack.unit] : 0)
							+ UnitLevel.CalculateExpForBuffDebuff(attack.unit, attack.target, attack.potency);
						break;
					case CombatSequence.Result.TargetFocusApplied:
						spell =
							attack.action is SpellAction ? (SpellAction)attack.action : ((ItemAction)attack.action).spellOnUse;
						SpellEffect effect =
							spell.effects[spell.effects.FindIndex(x => x.type == SpellEffect.EffectType.FocusTarget)];
						// A Target focus makes the target hold the caster as its last attacked
						// unit; a Self focus makes the caster hold the target.
						if (effect.target == SpellEffect.TargetType.Target)
							attack.target.AI_LastAttackedTarget = attack.unit;
						else if (effect.target == SpellEffect.TargetType.Self)
							attack.unit.AI_LastAttackedTarget = attack.target;
						expEarned[attack.unit] =
							(expEarned.ContainsKey(attack.unit) ? expEarned[attack.unit] : 0)
							+ UnitLevel.CalculateExpForBuffDebuff(attack.unit, attack.target, attack.potency);
						break;
				}
			}
		}

		//Descrease mana for first caster of spell
		if (combatSequence[0] != null && combatSequence[0].action is SpellAction)
		{
			SpellAction spell = combatSequence[0].action as SpellAction;
			// The MP cost is charged once, to the first action's unit, however many child actions
			// followed.
			combatSequence[0].unit.CurrentMP -= spell.mpCost;
		}

		//Decrease item quantity
		if (combatSequence[0] != null && combatSequence[0].action is ItemAction)
		{
			ItemAction item = combatSequence[0].action as ItemAction;
			if (item.itemUsed is Consumable)
			{
				Consumable consumable = item.itemUsed as Consumable;
				// Items not flagged consumable stay in the inventory and can be used again.
				if (consumable.consumable)
					combatSequence[0].unit.inventory.Remove(consumable);
			}
		}

		//Iterate level for any participating unit, and then display Xp Indicators
		if (XPIndicatorSCR == null)
			XPIndicatorSCR = Object.FindObjectOfType<XPIndicatorScript>();
		// When the first action is the unit's class defend action, nobody gets experience or
		// level-ups this round.
		if (combatSequence[0].action != combatSequence[0].unit.GetClass().defendAction)
		{
			foreach (KeyValuePair<Unit, int> kv in expEarned)
			{
				// The summed experience is clamped to the per-action minimum and maximum, then
				// floored to a whole number.
				int expGain = Mathf.FloorToInt(Mathf.Clamp(kv.Value, UnitLevel.minExpPerAction, UnitLevel.maxExpPerAction));
				//Units can't earn exp if they're dead, but can still get buffs.
				if (kv.Key.CurrentHP > 0)
				{
					kv.Key.GiveExperience(expGain);

					//Add Exp Indicator
					XPIndicatorSCR.ShowXPGain(kv.Key, expGain);

					//Check for Level up
					float prevMaxHP = kv.Key.GetStat(StatType.HP, true);
					float prevMaxMP = kv.Key.GetStat(StatType.MP, true);
					float prevAtk = kv.Key.GetStat(StatType.Attack, true);
					float prevDef = kv.Key.GetStat(StatType.Defense, true);
					float prevAgi = kv.Key.GetStat(StatType.Agility, true);
					if (kv.Key.CheckLevelUp())
					{
						float newMaxHP = kv.Key.GetStat(StatType.HP, true);
						float newMaxMP = kv.Key.GetStat(StatType.MP, true);
						float newAtk = kv.Key.GetStat(StatType.Attack, true);
						float newDef = kv.Key.GetStat(StatType.Defense, true);
						float newAgi = kv.Key.GetStat(StatType.Agility, true);

						// One roll decides every bonus. A unit with MP gets +2 HP at 0.2 or below,
						// or +2 MP above 0.2 up to 0.4; a unit without MP gets +2 HP at 0.4 or
						// below. In both cases a roll above 0.4 up to 0.7 gives +1 Attack, and
						// above 0.7 gives +1 Defense and +1 Agility.
						float roll = UnityEngine.Random.Range(0f, 1f);
						//Characters with magic get to roll for MP, hp and MP or neither. Otherwise they can get HP or nothing
						if (newMaxMP > 0)
						{
							if(roll <= 0.2f)
							{
								kv.Key.ModifyBonusStat(StatType.HP, 2);
								newMaxHP += 2;
							}
							if(roll > 0.2f && roll <= 0.4f)
							{
								kv.Key.ModifyBonusStat(StatType.MP, 2);
								newMaxMP += 2;
							}
						}
						else
						{
							if(roll <= 0.4f)
							{
								kv.Key.ModifyBonusStat(StatType.HP, 2);
								newMaxHP += 2;
							}
						}
						//60% to get physical stats
						if(roll > 0.4f && roll <= 0.7f)
						{
							kv.Key.ModifyBonusStat(StatType.Attack, 1);
							newAtk += 1;
						}
						else if(roll > 0.7f)
						{
							kv.Key.ModifyBonusStat(StatType.Defense, 1);
							newDef += 1;
							kv.Key.ModifyBonusStat(StatType.Agility, 1);
							newAgi += 1;
						}

						//Add Level-Up Indicator
						XPIndicatorSCR.ShowLevelUp(kv.Key);
						XPIndicatorSCR.ShowLevelIncrease(
							newMaxHP - prevMaxHP,
							newMaxMP - prevMaxMP,
							newAtk - prevAtk,
							newDef - prevDef,
							newAgi - prevAgi,
							kv.Key.SpellLearnedAtLevel(kv.Key.level)
						);

						//Update current values based on levelups
						kv.Key.CurrentHP += (newMaxHP - prevMaxHP);
						kv.Key.CurrentMP += (newMaxMP - prevMaxMP);

						//After increasing level, re-show the player window
						UnitWindow.Show(kv.Key, false);
					}
				}
			}
		}

		//Remove anyone who's at 0 HP
		for (int i = Singleton<UnitManager>.Instance.GetUnits().Count - 1; i >= 0; i--)
		{
			if (Singleton<UnitManager>.Instance.GetUnits()[i].CurrentHP <= 0)
			{
				Singleton<UnitManager>.Instance.GetUnits()[i].Die();
				waitOnUnitDeath = true;
			}
		}
	}

	/// <summary>Wait for XPIndicator to finish before continuing</summary>
	public override void Tick()
	{
		// Nothing happens until the indicator exists and reports all animations finished.
		if (XPIndicatorSCR != null && XPIndicatorSCR.DoneAllAnimations())
		{
			if (!waitOnUnitDeath)
				stateMachine.GetState<NextTurn>().Enter(null);
			else if (waitOnUnitDeath && (Time.time - resolveStartTime) > 1.3)
				stateMachine.GetState<NextTurn>().Enter(null);
		}
	}
}
