// The battle's abilities, added to the units the WorldMap builder made: spell collections, a weapon
// with a skill, consumables, buffs and debuffs, the Escape action and the units' barks.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Gives the WorldMap units their spells, items, voices and the Escape. Varun casts white magic
	/// (Regen comes at level 2), Lhinn black magic and Escape, Surion hexes;
	/// each unit's first spell has a target in reach from where the intro leaves it. Amreen holds
	/// the items. The Captain has MP to drain.
	/// </summary>
	public static void EquipBattleUnits()
	{
		BuffDebuff might = BuffAsset("Might", BuffDebuff.BuffType.Stats, 0f, 3, new StatModifier { type = StatType.Attack, value = 2f });
		BuffDebuff regen = BuffAsset("Regen", BuffDebuff.BuffType.Healing, 2f, 3);
		BuffDebuff poison = BuffAsset("Poison", BuffDebuff.BuffType.Damage, 1f, 3);
		// A unit's buffs tick before it may act, so two turns of sleep skip one.
		BuffDebuff sleep = BuffAsset("Sleep", BuffDebuff.BuffType.Sleep, 0f, 2);
		BuffDebuff paralysis = BuffAsset("Paralysis", BuffDebuff.BuffType.Paralysis, 50f, 3);
		BuffDebuff silence = BuffAsset("Silence", BuffDebuff.BuffType.Silence, 0f, 3);

		SpellCollection white = CollectionAsset("WhiteMagic",
			SpellAsset("Might", UnitAction.TargetFilter.Allies, 0, 2, 1, 3, EffectOf(SpellEffect.EffectType.ApplyBuff, 0f, might)), 1,
			SpellAsset("Heal", UnitAction.TargetFilter.Allies, 0, 2, 0, 2, EffectOf(SpellEffect.EffectType.Healing, 6f)), 1,
			SpellAsset("Refresh", UnitAction.TargetFilter.Allies, 1, 2, 0, 1, EffectOf(SpellEffect.EffectType.RestoreMana, 4f)), 1,
			SpellAsset("Regen", UnitAction.TargetFilter.Allies, 0, 2, 0, 2, EffectOf(SpellEffect.EffectType.ApplyBuff, 0f, regen)), 2);
		SpellCollection black = CollectionAsset("BlackMagic",
			SpellAsset("Fire", UnitAction.TargetFilter.Enemies, 1, 3, 0, 2, EffectOf(SpellEffect.EffectType.DirectDamage, 4f)), 1,
			SpellAsset("Blaze", UnitAction.TargetFilter.Enemies, 1, 3, 1, 4, EffectOf(SpellEffect.EffectType.DirectDamage, 3f)), 1,
			SpellAsset("Drain", UnitAction.TargetFilter.Enemies, 1, 3, 0, 1, EffectOf(SpellEffect.EffectType.DamageMana, 3f), EffectOf(SpellEffect.EffectType.FocusTarget, 0f)), 1,
			SpellAsset("Meteor", UnitAction.TargetFilter.Enemies, 1, 3, 1, 20, EffectOf(SpellEffect.EffectType.DirectDamage, 12f)), 1);
		SpellCollection hexes = CollectionAsset("Hexes",
			SpellAsset("Sleep", UnitAction.TargetFilter.Enemies, 1, 4, 0, 2, EffectOf(SpellEffect.EffectType.ApplyDebuff, 0f, sleep)), 1,
			SpellAsset("Poison", UnitAction.TargetFilter.Enemies, 1, 4, 0, 2, EffectOf(SpellEffect.EffectType.ApplyDebuff, 0f, poison)), 1,
			SpellAsset("Paralyze", UnitAction.TargetFilter.Enemies, 1, 4, 0, 2, EffectOf(SpellEffect.EffectType.ApplyDebuff, 0f, paralysis)), 1,
			SpellAsset("Silence", UnitAction.TargetFilter.All, 1, 4, 0, 2, EffectOf(SpellEffect.EffectType.ApplyDebuff, 0f, silence)), 1);

		Unit varun = AbilityUnit("Varun"), lhinn = AbilityUnit("Lhinn"), surion = AbilityUnit("Surion");
		varun.spellCollections = new List<SpellCollection> { white };
		// The round ends on an action named Escape before anything applies; the one effect only gives
		// the round an event, without the combat scene.
		SpellAction escape = SpellAsset("Escape", UnitAction.TargetFilter.Allies, 0, 0, 0, 0, new SpellEffect { type = SpellEffect.EffectType.FocusTarget, combatscapeIgnore = true });
		lhinn.spellCollections = new List<SpellCollection> { black, CollectionAsset("Tactics", escape, 1) };
		surion.spellCollections = new List<SpellCollection> { hexes };
		foreach (Unit caster in new[] { varun, lhinn, surion })
			SetAbilityStat(caster, StatType.MP, 8f);
		SetAbilityStat(AbilityUnit("Urayuran Captain"), StatType.MP, 4f);

		Weapon sword = ScriptableObject.CreateInstance<Weapon>();
		sword.name = sword.displayName = "Sword";
		sword.slot = EquipmentSlot.Weapon;
		sword.useAction = ItemActionAsset(SpellAsset("Venom", UnitAction.TargetFilter.Enemies, 1, 1, 0, 0, EffectOf(SpellEffect.EffectType.DirectDamage, 2f), EffectOf(SpellEffect.EffectType.ApplyDebuff, 0f, poison)));
		Unit amreen = AbilityUnit("Amreen");
		amreen.equipment = new List<Equipment> { sword };
		amreen.inventory = new List<Consumable>
		{
			ConsumableAsset("Herb", SpellAsset("Herb", UnitAction.TargetFilter.Allies, 0, 1, 0, 0, EffectOf(SpellEffect.EffectType.Healing, 8f)), true),
			ConsumableAsset("Ether", SpellAsset("Ether", UnitAction.TargetFilter.Allies, 0, 1, 0, 0, EffectOf(SpellEffect.EffectType.RestoreMana, 6f)), true),
			ConsumableAsset("Whistle", SpellAsset("Whistle", UnitAction.TargetFilter.Enemies, 1, 4, 0, 0, EffectOf(SpellEffect.EffectType.FocusTarget, 0f)), false),
		};

		BattleVoices();
		// The spell effects' animator in the combat scene; no spell has its own effect clips.
		Animate(Make("Magical VFX", GameObject.Find("CombatScape"), "CombatScape"));
	}

	static Unit AbilityUnit(string name)
	{
		return GameObject.Find(name).GetComponent<Unit>();
	}

	public static void SetAbilityStat(Unit unit, StatType type, float value)
	{
		unit.baseStats.RemoveAll(x => x.type == type);
		unit.baseStats.Add(new StatModifier { type = type, value = value });
	}

	/// <summary>A buff or debuff lasting duration turns; its name is its display name.</summary>
	public static BuffDebuff BuffAsset(string name, BuffDebuff.BuffType type, float potency, int duration, params StatModifier[] stats)
	{
		BuffDebuff effect = ScriptableObject.CreateInstance<BuffDebuff>();
		effect.name = effect.displayName = name;
		effect.type = type;
		effect.potency = potency;
		effect.duration = duration;
		effect.stats = new List<StatModifier>(stats);
		return effect;
	}

	static SpellEffect EffectOf(SpellEffect.EffectType type, float potency, BuffDebuff buff = null)
	{
		return new SpellEffect { type = type, potency = potency, applyEffect = buff };
	}

	/// <summary>
	/// A spell whose name is the localization key of its display name; it is hostile unless it aims
	/// at allies only. Ranges and area are in plain steps.
	/// </summary>
	public static SpellAction SpellAsset(string name, UnitAction.TargetFilter filter, float minRange, float maxRange, int aoe, float mpCost, params SpellEffect[] effects)
	{
		SpellAction spell = ScriptableObject.CreateInstance<SpellAction>();
		spell.name = spell.displayName = name;
		spell.targetFilter = filter;
		spell.hostile = filter != UnitAction.TargetFilter.Allies;
		spell.magicSchool = spell.hostile ? UnitAction.School.BlackMagic : UnitAction.School.WhiteMagic;
		spell.actionDescription = "casts on";
		spell.minRange = minRange;
		spell.maxRange = maxRange;
		spell.aoeSize = aoe;
		spell.mpCost = mpCost;
		spell.effects = new List<SpellEffect>(effects);
		return spell;
	}

	/// <summary>A collection of spells, each followed by the level that unlocks it.</summary>
	static SpellCollection CollectionAsset(string name, params object[] spellsAndLevels)
	{
		SpellCollection collection = new SpellCollection { collectionName = name };
		for (int i = 0; i < spellsAndLevels.Length; i += 2)
			collection.spells.Add(new SpellListEntry { spell = (SpellAction)spellsAndLevels[i], level = (int)spellsAndLevels[i + 1] });
		return collection;
	}

	/// <summary>The action of an item: it aims as its spell does and applies the spell's effects.</summary>
	static ItemAction ItemActionAsset(SpellAction spell)
	{
		ItemAction action = ScriptableObject.CreateInstance<ItemAction>();
		action.name = action.displayName = spell.name;
		action.hostile = spell.hostile;
		action.actionDescription = "uses";
		action.minRange = spell.minRange;
		action.maxRange = spell.maxRange;
		action.spellOnUse = spell;
		return action;
	}

	/// <summary>A consumable; its asset name is the localization key the item menu shows.</summary>
	static Consumable ConsumableAsset(string name, SpellAction spell, bool usedUp)
	{
		Consumable item = ScriptableObject.CreateInstance<Consumable>();
		item.name = item.displayName = name;
		item.item = ItemActionAsset(spell);
		item.consumable = usedUp;
		return item;
	}

	/// <summary>
	/// One voice per display name, shared by units of that name: a line for every bark type (key
	/// name + type + "_1"), two turn lines used at most once a minute each, and a turn line for
	/// half HP or less.
	/// </summary>
	static void BattleVoices()
	{
		BarksManager barks = Object.FindObjectOfType<BarksManager>();
		barks.AllTheVoices = new List<UnitVoice>();
		Dictionary<string, UnitVoice> voices = new Dictionary<string, UnitVoice>();
		foreach (Unit unit in Object.FindObjectsOfType<Unit>())
		{
			if (!voices.ContainsKey(unit.displayName))
			{
				UnitVoice voice = new UnitVoice { Unit_DisplayName = unit.displayName };
				foreach (BarkActionType type in System.Enum.GetValues(typeof(BarkActionType)))
					if (type != BarkActionType.None)
						voice.UnitBarks.Add(new Bark { LocKey = type.ToString(), BarkType = type, AmountVariations = type == BarkActionType.MyTurn ? 2 : 1, Cooldown = type == BarkActionType.MyTurn ? 1f : 0f });
				voice.UnitBarks.Add(new Bark { LocKey = "MyTurnHurt", BarkType = BarkActionType.MyTurn, SelfHPCondition = 0.5f });
				voices[unit.displayName] = voice;
				barks.AllTheVoices.Add(voice);
			}
			unit._myVoice = voices[unit.displayName];
		}
	}
}
