/*
 * Tests the battle's spells, items, buffs, level-ups, inspection screen and barks in two ways.
 * Some tests load the WorldMap battle, drive it with button presses and stick moves, and read
 * on-screen texts, state names and the log. The others build units directly with the Scenes
 * helpers and call their methods. Every test that starts with Battle ends with NoExceptions. Tests
 * that need predictable rolls put MiddleRandom into UnityEngine.Random.State.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AbilityTests : EngineTest
{
	/// <summary>A generator whose every roll is the middle of its range.</summary>
	class MiddleRandom : System.Random
	{
		/// <summary>
		/// Only this overload is replaced, so other Random methods still use the base generator.
		/// For example, Next(0, 100) gives 50, and Next(1, 3) gives 2.
		/// </summary>
		public override int Next(int minValue, int maxValue) { return (minValue + maxValue) / 2; }
	}

	/// <summary>
	/// Loads the battle with a seeded random, lets the given unit act first, and skips the intro
	/// (two quick Cancels) to that unit's move phase.
	/// </summary>
	static void Battle(string first = "Amreen", Action setUp = null)
	{
		// The fixed seed gives every run the same rolls, so the exact numbers these tests assert
		// stay the same.
		UnityEngine.Random.State = new System.Random(7);
		Scenes.RegisterAll();
		SceneManager.LoadScene("WorldMap");
		Frames(3);
		// Amreen needs no boost because she is the one expected to act first without it. The +500
		// Agility puts any other named unit ahead of her.
		if (first != "Amreen")
			Get(first).baseStats.Add(new StatModifier { type = StatType.Agility, value = 500f });
		// setUp runs after the scene is loaded but before the intro is skipped, so its changes are
		// in place from the first turn.
		if (setUp != null) setUp();
		Press("Cancel");
		Seconds(0.2f);
		Press("Cancel");
		// The result of Until is asserted, so a state that never comes fails the test instead of
		// letting later steps run in the wrong phase.
		Assert.True(Until(() => State() == "MovementPhase"));
		Assert.Equal(first, Text("HeroName"));
	}

	static bool Enabled(string button) { return GameObject.Find(button).GetComponent<Button>().interactable; }

	/// <summary>From the move phase: the command menu, then its Magic (left) or Item (right) entry.</summary>
	static void Command(float side)
	{
		Press("Submit");
		Stick("Horizontal", side);
		Press("Submit");
	}

	/// <summary>Waits until a line has been typed out, then reads on with Submit.</summary>
	static void Read(string text, string line)
	{
		Assert.True(Until(() => Text(text) == line));
		// After the line has been typed out, three more seconds pass before Submit reads on.
		Seconds(3f);
		Press("Submit");
	}

	[Fact]
	public void MagicOpensTheCollectionsThenTheSpellsAndPaysForTheCastSpell()
	{
		Battle("Lhinn");
		Command(-1f);
		Assert.Equal("SelectSpell", State());
		Assert.Equal("Black magic", Text("CrossMenuDescription"));
		Press("Submit");
		Assert.Equal("Fire", Text("CrossMenuDescription"));
		// Drain is reached by moving right from Fire, the first spell of the Black magic
		// collection.
		Stick("Horizontal", 1f);
		Assert.Equal("Drain", Text("CrossMenuDescription"));
		Press("Submit");
		Assert.Equal("SelectTarget", State());
		Press("Submit");
		Assert.True(Until(() => State() == "NextTurn"));

		Unit captain = Get("Urayuran Captain");
		// After Lhinn casts Drain, the captain is left with 1 MP and Lhinn with 7, and the captain
		// records Lhinn as the last unit that attacked it.
		Assert.Equal((1f, 7f), (captain.CurrentMP, Get("Lhinn").CurrentMP));
		Assert.Equal(Get("Lhinn"), captain.AI_LastAttackedTarget);
		Assert.Contains("Debug.Log: TargetFocusApplied! Lhinn casts on Urayuran Captain for 0 damage.", Log);
		NoExceptions();
	}

	[Fact]
	public void ItemsOfferTheWeaponSkillAndConsumablesAndUseUpTheConsumable()
	{
		Battle();
		Get("Amreen").CurrentHP = 6f;
		Command(1f);
		Assert.Equal("SelectItem", State());
		Assert.Equal("Sword", Text("CrossMenuDescription"));
		Assert.Equal(("∞", "", "", "∞"), (Text("CrossMenuUpHint"), Text("CrossMenuLeftHint"), Text("CrossMenuRightHint"), Text("CrossMenuDownHint")));
		Stick("Horizontal", -1f);
		Assert.Equal("Herb", Text("CrossMenuDescription"));
		Press("Submit");
		Press("Submit");
		Assert.True(Until(() => State() == "NextTurn"));

		Unit amreen = Get("Amreen");
		// Herb raises Amreen from 6 to 14 HP. It is then removed from the inventory, leaving Ether
		// and Whistle, while the Sword stays as the only piece of equipment.
		Assert.Equal(14f, amreen.CurrentHP);
		Assert.Equal(new[] { "Ether", "Whistle" }, amreen.inventory.Select(x => x.name));
		Assert.Equal("Sword", Assert.Single(amreen.equipment).name);
		NoExceptions();
	}

	[Fact]
	public void EachTurnBuffsTickAndSleepersSkipTheirTurn()
	{
		Battle("Surion", () =>
		{
			List<SpellListEntry> hexes = Get("Surion").spellCollections[0].spells;
			foreach (string name in new[] { "Amreen", "Varun", "Leela", "Lhinn" })
				Get(name).AddBuffOrDebuff(hexes[0].spell.effects[0].applyEffect);
			Get("Urayuran Captain").AddBuffOrDebuff(hexes[1].spell.effects[0].applyEffect);
		});
		Command(-1f);
		Press("Submit");
		Assert.Equal("Sleep", Text("CrossMenuDescription"));
		Press("Submit");
		Press("Submit");
		Assert.True(Until(() => Log.Exists(line => line.StartsWith("Debug.Log: DebuffApplied! Surion casts on"))));
		// From "Debug.Log: DebuffApplied! Surion casts on X for 0 damage.", splitting at " on "
		// and then at " for " leaves X, the unit that was put to sleep.
		string sleeper = Log.Find(line => line.StartsWith("Debug.Log: DebuffApplied!")).Split(" on ")[1].Split(" for ")[0];

		Assert.True(Until(() => Log.Contains("Debug.Log: " + sleeper + " cannot act, turn skipped.") && Log.Contains("Debug.Log: DoT Tick: -1")));
		foreach (string name in new[] { "Amreen", "Varun", "Leela", "Lhinn" })
			Assert.Contains("Debug.Log: " + name + " cannot act, turn skipped.", Log);
		Assert.Equal(11f, Get("Urayuran Captain").CurrentHP);
		NoExceptions();
	}

	[Fact]
	public void EscapeEndsTheBattleWithTheEscapeLinesAndLoadsTheMapAgain()
	{
		Battle("Lhinn");
		Command(-1f);
		Stick("Horizontal", -1f);
		Assert.Equal("Tactics", Text("CrossMenuDescription"));
		Press("Submit");
		Assert.Equal("Escape", Text("CrossMenuDescription"));
		Press("Submit");
		Press("Submit");
		Assert.Equal("CombatComplete", State());
		Read("HeroSpeechText", "Escape line 1 (Amreen)");
		Read("HeroSpeechText", "Escape line 2 (Amreen)");
		Read("AllySpeechText", "Escape line 3 (Paimon)");
		// The first "Scene loaded: WorldMap" line comes from Battle. A second one shows that the
		// escape loaded the map again.
		Assert.True(Until(() => Log.FindAll(line => line == "Scene loaded: WorldMap").Count == 2));
		NoExceptions();
	}

	[Fact]
	public void AnAreaBuffGivesXPTheLevelUpRaisesAStatAndTeachesASpellThenTheBattleGoesOn()
	{
		Battle("Varun");
		Unit varun = Get("Varun");
		CombatScapeController scape = UnityEngine.Object.FindObjectOfType<CombatScapeController>();
		Animator enemySide = GameObject.Find("Enemy").GetComponent<Animator>();
		// Each round Varun casts Might on himself, Amreen and Lhinn; Amreen's Ether gives him the MP
		// for the third and fourth casts, the others defend.
		for (int round = 1; ; round++)
		{
			Command(-1f);
			Press("Submit");
			Assert.Equal("Might", Text("CrossMenuDescription"));
			Press("Submit");
			Press("Submit");
			// Each further target of the buff is shown in the ally slot; the enemy side stays empty.
			Assert.True(Until(() => State() == "ShowCombatScape"));
			bool enemyShown = false;
			// The |= keeps enemyShown true once any frame showed a non-empty enemy controller,
			// even if it was emptied again before ResolveCombatRound.
			Assert.True(Until(() => { enemyShown |= enemySide.runtimeAnimatorController != scape.EmptyEnemyController; return State() == "ResolveCombatRound"; }));
			Assert.False(enemyShown);
			Assert.Equal("+30 XP", GameObject.Find("XPGainText").GetComponent<TMPro.TextMeshPro>().text);
			// The fourth cast levels Varun up, so the per-round XP check stops at round 3. Four
			// casts at 30 XP each make 120, which the final check expects as level 2 with 20 left
			// over.
			if (round == 4) break;
			Assert.Equal((1, 30 * round), (varun.level, varun.GetExperience()));
			// NextTurn is asserted for each turn until Varun comes round again. Amreen gives Varun
			// the Ether only when his MP is below 3; every other turn is spent defending.
			for (Assert.True(NextTurn()); Text("HeroName") != "Varun"; Assert.True(NextTurn()))
				if (Text("HeroName") == "Amreen" && varun.CurrentMP < 3f)
				{
					Command(1f);
					Stick("Horizontal", 1f);
					Press("Submit");
					Stick("Horizontal", 1f);
					Press("Submit");
				}
				else
				{
					Press("Submit");
					Stick("Vertical", -1f);
					Press("Submit");
					Press("Submit");
				}
		}

		Assert.Equal((2, 20), (varun.level, varun.GetExperience()));
		// The last three Mights (+2 each) still hold on all three; the level-up gave Varun +1 Attack.
		Assert.Single(varun.bonusStats);
		// Each of the three units has +6 from three Mights. Varun's value also includes the +1
		// Attack from the level-up, which is the single entry in his bonusStats.
		Assert.Equal((16f, 13f, 15f), (Get("Amreen").GetStat(StatType.Attack), Get("Lhinn").GetStat(StatType.Attack), varun.GetStat(StatType.Attack)));
		TMPro.TextMeshPro statUp = GameObject.Find("StatUpText").GetComponent<TMPro.TextMeshPro>();
		Assert.True(Until(() => statUp.text.EndsWith("Spell: Regen")));
		Assert.True(Until(() => State() == "MovementPhase"));
		Assert.NotEqual("Varun", Text("HeroName"));
		// A level-up with nothing to list hides its text at once.
		XPIndicatorScript indicator = UnityEngine.Object.FindObjectOfType<XPIndicatorScript>();
		// Called directly with nothing to list, the level-up should let the indicator finish all
		// its animations within the wait below.
		indicator.ShowLevelIncrease();
		Assert.True(Until(() => indicator.DoneAllAnimations(), 5f));
		NoExceptions();
	}

	/// <summary>A unit of the given side on a tile of its own, with 10 HP and 5 Attack.</summary>
	static Unit FieldUnit(string name, int team)
	{
		// A one-tile grid gives every FieldUnit a tile of its own, so units made for the same test
		// do not share a tile.
		MapTile tile = Scenes.TileGrid(1, 1, (x, y) => Scenes.TerrainAsset("Field", 0f, 1f))[0, 0];
		return Scenes.BattleUnit(name, team, tile, Scenes.ClassAsset("Soldier", UnitType.Infantry, null, null), null, 10f, 0f, 5f);
	}

	[Fact]
	public void AHurtUnitSaysItsHurtLineOnItsTurn()
	{
		// Every roll at its middle lets the turn line (80%) through.
		Battle("Leela", () =>
		{
			Get("Leela").CurrentHP = 3f;
			// This runs inside Battle after the seed is set, so MiddleRandom replaces the seeded
			// generator for the rest of the test.
			UnityEngine.Random.State = new MiddleRandom();
		});
		Assert.True(Until(() => Text("HeroSpeechText") == "My turn, hurt 1 (Leela)"));
		NoExceptions();
	}

	[Fact]
	public void InspectionShowsAUnitsStatusWithItsBonusAndCancelGoesBack()
	{
		Battle();
		Get("Amreen").ModifyBonusStat(StatType.Attack, 1f);
		Get("Amreen").equipment[0].statModifiers = new List<StatModifier> { new StatModifier { type = StatType.Attack, value = 2f }, new StatModifier { type = StatType.Defense, value = -1f } };
		Press("Cancel");
		Assert.True(Until(() => State() == "CursorInspection"));
		Press("Submit");
		Assert.Equal("ViewStatus", State());
		// Attack shows "10 + 3", where 3 is the +1 bonus plus the Sword's +2. Defense shows the
		// Sword's -1 as "3 + -1".
		Assert.Equal(("10 + 3", "3 + -1", "40"), (Text("StatusAtk"), Text("StatusDef"), Text("StatusAgi")));
		Assert.Equal(("Sword", "∞"), (Text("CrossMenuDescription"), Text("CrossMenuUpHint")));
		Press("Cancel");
		Assert.Equal("CursorInspection", State());
		Stick("Vertical", -1f);
		Assert.Equal("Urayuran Captain", Text("EnemyName"));
		Press("Submit");
		Assert.Equal(("7", "100"), (Text("StatusAtk"), Text("StatusCounter")));
		// Submit leaves the enemy's status and returns to inspection, just as Cancel did for
		// Amreen.
		Press("Submit");
		Assert.Equal("CursorInspection", State());
		Press("Cancel");
		Assert.Equal("MovementPhase", State());
		NoExceptions();
	}

	[Fact]
	public void MenusDisableSpellsBeyondTheMPOrUnderSilenceAndAWeaponWithoutASkill()
	{
		Battle("Lhinn");
		Unit lhinn = Get("Lhinn");
		Command(-1f);
		Press("Submit");
		Assert.Equal((true, true, true, false), (Enabled("CrossMenuUp"), Enabled("CrossMenuLeft"), Enabled("CrossMenuRight"), Enabled("CrossMenuDown")));
		Press("Cancel");
		// Cancel goes back from the spell list to the collections. The fourth spell of Surion's
		// first collection, silence according to this test's name, then disables every entry when
		// Submit opens the spells again.
		lhinn.AddBuffOrDebuff(Get("Surion").spellCollections[0].spells[3].spell.effects[0].applyEffect);
		Press("Submit");
		Assert.Equal((false, false, false, false), (Enabled("CrossMenuUp"), Enabled("CrossMenuLeft"), Enabled("CrossMenuRight"), Enabled("CrossMenuDown")));

		Weapon bow = ScriptableObject.CreateInstance<Weapon>();
		bow.slot = EquipmentSlot.Weapon;
		lhinn.equipment.Add(bow);
		lhinn.inventory.AddRange(Get("Amreen").inventory);
		// Inserting the third entry at the front lists the same item twice, so the item menu's
		// first entry is a Whistle.
		lhinn.inventory.Insert(0, lhinn.inventory[2]);
		Press("Cancel");
		// Two Cancels back out of the spell menus so that Item can be chosen on the right.
		Press("Cancel");
		Stick("Horizontal", 1f);
		Press("Submit");
		Assert.Equal("SelectItem", State());
		// The bow has no skill, so the weapon entry in the up slot is disabled.
		Assert.False(Enabled("CrossMenuUp"));
		Assert.Equal(("Whistle", "∞", ""), (Text("CrossMenuDescription"), Text("CrossMenuLeftHint"), Text("CrossMenuRightHint")));
		Stick("Vertical", -1f);
		Assert.Equal("Ether", Text("CrossMenuDescription"));
		NoExceptions();
	}

	[Fact]
	public void SpellFiltersPickTargetsAndTheAreaSpreadsFromTheTarget()
	{
		Unit hero = null, ally = null, foeA = null, foeB = null, foeC = null;
		Engine.Build(() =>
		{
			new GameObject("MapManager").AddComponent<MapManager>();
			new GameObject("UnitManager").AddComponent<UnitManager>();
			MapTile[,] line = Scenes.TileGrid(5, 1, (x, y) => Scenes.TerrainAsset("Field", 0f, 1f));
			UnitClass soldier = Scenes.ClassAsset("Soldier", UnitType.Infantry, null, null);
			hero = Scenes.BattleUnit("Hero", 0, line[0, 0], soldier, null, 10f);
			ally = Scenes.BattleUnit("Ally", 0, line[1, 0], soldier, null, 10f);
			foeA = Scenes.BattleUnit("FoeA", 1, line[2, 0], soldier, null, 10f);
			foeB = Scenes.BattleUnit("FoeB", 1, line[3, 0], soldier, null, 10f);
			foeC = Scenes.BattleUnit("FoeC", 1, line[4, 0], soldier, null, 10f);
		});
		SelectSpell select = new SelectSpell(null);
		SpellAction enemies = Scenes.SpellAsset("Fire", UnitAction.TargetFilter.Enemies, 1, 4, 1, 0);
		SpellAction allies = Scenes.SpellAsset("Might", UnitAction.TargetFilter.Allies, 0, 4, 1, 0);
		SpellAction all = Scenes.SpellAsset("Silence", UnitAction.TargetFilter.All, 1, 4, 1, 0);

		Assert.True(select.IsValidTarget(hero, foeA, enemies));
		Assert.False(select.IsValidTarget(hero, ally, enemies));
		Assert.True(select.IsValidTarget(hero, hero, allies));
		Assert.False(select.IsValidTarget(hero, foeA, allies));
		Assert.True(select.IsValidTarget(hero, ally, all) && select.IsValidTarget(hero, foeA, all));

		// An area of 1 around FoeA reaches Ally, FoeA and FoeB; the filter keeps its side.
		Assert.Equal(new[] { foeA, foeB }, Pathfinding.GetValidTargetsForAttack(hero, foeA, enemies).OrderBy(u => u.name));
		Assert.Equal(new[] { ally }, Pathfinding.GetValidTargetsForAttack(hero, foeA, allies));
		Assert.Equal(new[] { ally, foeA, foeB }, Pathfinding.GetValidTargetsForAttack(hero, foeA, all).OrderBy(u => u.name));

		// Items aim by their hostile flag alone.
		SelectItem items = new SelectItem(null);
		// The bomb keeps the default hostile flag; the assertions below rely on that default
		// aiming at the other side.
		ItemAction bomb = ScriptableObject.CreateInstance<ItemAction>();
		ItemAction herb = ScriptableObject.CreateInstance<ItemAction>();
		herb.hostile = false;
		Assert.True(items.IsValidTarget(hero, foeC, bomb));
		Assert.False(items.IsValidTarget(hero, ally, bomb));
		Assert.True(items.IsValidTarget(hero, hero, herb));
		Assert.False(items.IsValidTarget(hero, foeC, herb));
	}

	[Fact]
	public void BuffsTickOnTheUnitsOwnCopyAndRunOut()
	{
		Unit unit = FieldUnit("Hero", 0);
		unit.CurrentHP = 10f;
		BuffDebuff poison = Scenes.BuffAsset("Poison", BuffDebuff.BuffType.Damage, 3f, 2);
		unit.AddBuffOrDebuff(poison);
		unit.AddBuffOrDebuff(Scenes.BuffAsset("Regen", BuffDebuff.BuffType.Healing, 1f, -1));
		unit.AddBuffOrDebuff(Scenes.BuffAsset("Might", BuffDebuff.BuffType.Stats, 0f, 1, new StatModifier { type = StatType.Attack, value = 2f }));
		// 5 Attack plus Might's +2 gives 7; passing false leaves buffs out and gives the unbuffed
		// 5.
		Assert.Equal(7f, unit.GetStat(StatType.Attack));
		Assert.Equal(5f, unit.GetStat(StatType.Attack, false));

		// Poison -3, regeneration +1 (never above the HP stat); the one-turn buff runs out.
		unit.ProcessBuffsAndDebuffs();
		// 10 HP minus 3 from Poison plus 1 from Regen gives 8.
		Assert.Equal(8f, unit.CurrentHP);
		Assert.Equal(5f, unit.GetStat(StatType.Attack));
		unit.ProcessBuffsAndDebuffs();
		unit.ProcessBuffsAndDebuffs();
		// The second pass gives 8 - 3 + 1 = 6, and the third gives 7 with Regen alone, because the
		// two-turn Poison has run out.
		Assert.Equal(7f, unit.CurrentHP);
		// The asset's duration is still 2, which shows the unit ticked its own copy of the buff.
		Assert.Equal(2, poison.duration);

		unit.CurrentHP = 10f;
		unit.ProcessBuffsAndDebuffs();
		// Regen's -1 duration has not run out, but at 10 HP, the unit's HP stat, the heal adds
		// nothing.
		Assert.Equal(10f, unit.CurrentHP);
	}

	[Fact]
	public void SleepAndParalysisStopTheTurnAndSilenceStopsSpells()
	{
		Unit sleeper = FieldUnit("Sleeper", 0), stiff = FieldUnit("Stiff", 0), lucky = FieldUnit("Lucky", 0), mute = FieldUnit("Mute", 0);
		sleeper.AddBuffOrDebuff(Scenes.BuffAsset("Sleep", BuffDebuff.BuffType.Sleep, 0f, 1));
		// Paralysis blocks when a roll of 0..99 is not above the potency.
		stiff.AddBuffOrDebuff(Scenes.BuffAsset("Paralysis", BuffDebuff.BuffType.Paralysis, 100f, 1));
		// No roll from 0 to 99 is at or below -1, so this paralysis never blocks, just as a
		// potency of 100 always does.
		lucky.AddBuffOrDebuff(Scenes.BuffAsset("Paralysis", BuffDebuff.BuffType.Paralysis, -1f, 1));
		mute.AddBuffOrDebuff(Scenes.BuffAsset("Silence", BuffDebuff.BuffType.Silence, 0f, 1));

		Assert.False(sleeper.AllowAction());
		Assert.False(stiff.AllowAction());
		Assert.True(lucky.AllowAction());
		Assert.True(mute.AllowAction());
		Assert.True(mute.PreventSpellcasting());
		Assert.False(sleeper.PreventSpellcasting());

		sleeper.ProcessBuffsAndDebuffs();
		// The one-turn sleep is gone after a single pass.
		Assert.True(sleeper.AllowAction());
	}

	[Fact]
	public void SpellsAboveTheUnitsLevelAreHiddenAndAStaticLevelNeverRises()
	{
		Unit unit = FieldUnit("Hero", 0);
		SpellAction fire = Scenes.SpellAsset("Fire", UnitAction.TargetFilter.Enemies, 1, 3, 0, 0), flare = Scenes.SpellAsset("Flare", UnitAction.TargetFilter.Enemies, 1, 3, 1, 0);
		unit.spellCollections.Add(new SpellCollection { collectionName = "Black", spells = { new SpellListEntry { spell = fire, level = 1 }, new SpellListEntry { spell = flare, level = 2 } } });
		unit.spellCollections.Add(new SpellCollection { collectionName = "Later", spells = { new SpellListEntry { spell = flare, level = 3 } } });

		List<SpellCollection> known = unit.GetAvailableSpells();
		// At level 1 only Fire (level 1) is known. The "Later" collection has no spell the unit
		// can use yet, so it is left out.
		Assert.Equal("Black", Assert.Single(known).collectionName);
		Assert.Equal(fire, Assert.Single(known[0].spells).spell);

		unit.unitClass.staticLevel = true;
		unit.GiveExperience(200);
		// A static level does not rise, even with 200 XP.
		Assert.False(unit.CheckLevelUp());
	}

	[Fact]
	public void BarksFitTheHPBandsAndDetailsAndWaitOutTheirCooldown()
	{
		Unit unit = null;
		Engine.Build(() =>
		{
			LocalizationManager localization = new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
			localization.LanguageFile = "localizedText_en";
			localization.DebugKey = "?";
			BarksManager barks = new GameObject("BarksManager").AddComponent<BarksManager>();
			barks.ListOfAllBarks = new List<IndividualBark>();
			barks.AllTheVoices = new List<UnitVoice>
			{
				new UnitVoice
				{
					Unit_DisplayName = "Tester",
					UnitBarks =
					{
						new Bark { LocKey = "Turn", BarkType = BarkActionType.MyTurn },
						new Bark { LocKey = "TurnHurt", BarkType = BarkActionType.MyTurn, SelfHPCondition = 0.25f },
						new Bark { LocKey = "Attack", BarkType = BarkActionType.Attack },
						new Bark { LocKey = "AttackFoe", BarkType = BarkActionType.Attack, ActionTypeDetails = "Foe", Cooldown = 1f },
						new Bark { LocKey = "Hype", BarkType = BarkActionType.Hype, AmountVariations = 2, Cooldown = 1f },
					},
				},
			};
			unit = FieldUnit("Tester", 0);
		});
		BarksManager manager = BarksManager.Instance;

		// A hurt unit may use the lower band's line, which scores higher; a healthy one may not.
		Assert.Equal("?TesterTurn_1", manager.GetBark(unit, BarkActionType.MyTurn, "", 1f));
		Assert.Equal("?TesterTurnHurt_1", manager.GetBark(unit, BarkActionType.MyTurn, "", 0.2f));
		// Matching details score 2 more, until that line's minute of cooldown.
		Assert.Equal("?TesterAttackFoe_1", manager.GetBark(unit, BarkActionType.Attack, "Foe"));
		// AttackFoe is still in its cooldown, so the plain Attack line wins even though the
		// details match.
		Assert.Equal("?TesterAttack_1", manager.GetBark(unit, BarkActionType.Attack, "Foe"));
		Assert.Equal("?TesterAttack_1", manager.GetBark(unit, BarkActionType.Attack, "Other"));
		// No Counter bark exists for this voice, so the "?"-prefixed no-match text is returned.
		Assert.StartsWith("?No matching line found.", manager.GetBark(unit, BarkActionType.Counter));
		// Of two wordings, the one still cooling down is not picked again.
		UnityEngine.Random.State = new MiddleRandom();
		// With middle rolls the first Hype gets wording 2. While wording 2 cools down, the next
		// call gets wording 1.
		Assert.Equal("?TesterHype_2", manager.GetBark(unit, BarkActionType.Hype));
		Assert.Equal("?TesterHype_1", manager.GetBark(unit, BarkActionType.Hype));
		// An ordinary unseeded generator replaces MiddleRandom.
		UnityEngine.Random.State = new System.Random();
	}
}
