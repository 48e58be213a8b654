/*
 * Drives the battle scene from WorldMap with simulated button presses, stick pushes and engine
 * frames, then checks the state name, UI text, unit tiles, sounds and the captured log. Load and
 * SkipIntro bring most tests to the first turn with a seeded generator, so turn order and rolls
 * repeat from run to run. TakeDefault, Said and Until then step the flow forward. FixedRandom pins
 * every roll to one value for the damage-formula and final-hit checks. The formula, script and
 * explosion-pool tests build their objects directly and do not load the scene.
 */
using System;
using System.Collections.Generic;
using ScriptedEvents;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BattleTests : EngineTest
{
	/// <summary>A generator whose every roll gives Random.value = roll.</summary>
	class FixedRandom : System.Random
	{
		/// <summary>
		/// The single integer that every Next call is clamped from.
		/// </summary>
		readonly int next;
		/// <summary>
		/// Multiplies the roll by 2^24, so 0.5 becomes 8388608 and 1 becomes 16777216.
		/// </summary>
		public FixedRandom(float roll) { next = Mathf.RoundToInt(roll * 16777216f); }
		/// <summary>
		/// Clamps the stored value into [minValue, maxValue - 1]. For Next(0, 16777216), a roll of
		/// 1 gives 16777215 and a roll of 0 gives 0.
		/// </summary>
		public override int Next(int minValue, int maxValue) { return Mathf.Clamp(next, minValue, maxValue - 1); }
	}

	/// <summary>Loads the battle with a seeded random and runs its first frames (units have their HP).</summary>
	static void Load()
	{
		// The fixed seed of 7 makes the battle's random draws repeat from run to run. The exact
		// HP, damage, experience and log lines checked below rely on this.
		UnityEngine.Random.State = new System.Random(7);
		Scenes.RegisterAll();
		SceneManager.LoadScene("WorldMap");
		// The three frames come before any test reads or changes a unit's HP or stats.
		Frames(3);
	}

	/// <summary>
	/// Two Cancel presses 0.2 s apart skip the intro; then the fastest unit takes its turn (Amreen's
	/// starts with MovementPhase, an enemy's with AiDoMove).
	/// </summary>
	static void SkipIntro(string firstTurn = "MovementPhase")
	{
		Press("Cancel");
		Seconds(0.2f);
		Press("Cancel");
		// Fails the test if the first-turn state has not appeared within Until's default of 120 s
		// of game time.
		Assert.True(Until(() => State() == firstTurn));
	}

	/// <summary>
	/// Reads the tile the unit stands on, so positions compare as grid pairs and not as world
	/// vectors.
	/// </summary>
	static (int, int) Where(string name) { MapTile tile = Get(name).Location; return (tile.x, tile.y); }

	/// <summary>Waits until a side's bubble shows its whole line, starting so, and waits for a click.</summary>
	static bool Said(string side, string line)
	{
		return Until(() => Text(side + "SpeechText").StartsWith(line) && GameObject.Find(side + "ConfirmArrow").GetComponent<Animator>().GetBool("Visible"));
	}

	/// <summary>
	/// Reads the Animator flag and not the object's active state, because a hidden window can still
	/// be found by name, as the window test below shows.
	/// </summary>
	static bool Visible(string window) { return GameObject.Find(window).GetComponent<Animator>().GetBool("IsVisible"); }

	static bool Playing(string sound) { return GameObject.Find(sound).GetComponent<AudioSource>().isPlaying; }

	/// <summary>Submit three times: the command menu, its default command, its first target.</summary>
	static void TakeDefault()
	{
		// The first press opens the command menu. The second takes the command the menu opens on,
		// which is Attack per the command-menu test. The third takes the first target offered.
		Press("Submit");
		Press("Submit");
		Press("Submit");
	}

	[Fact]
	public void TheIntroTypesItsLinesWaitsForSubmitAndTwoQuickCancelsSkipToTheRound()
	{
		Load();
		// Compares the whole text to a seven-letter fragment. This passes only if some frame
		// catches the line part-way through being typed.
		Assert.True(Until(() => Text("HeroSpeechText") == "Intro l"));
		Assert.True(Said("Hero", "Intro line 1 (Amreen)"));
		// Three seconds without input leave the same line up with its arrow showing, so lines
		// advance only on Submit.
		Seconds(3f);
		Assert.True(Said("Hero", "Intro line 1 (Amreen)"));
		Press("Submit");
		Assert.True(Said("Hero", "Intro line 2 (Varun)"));
		for (int line = 3; line <= 14; line++)
		{
			Press("Submit");
			Assert.True(Said("Hero", "Intro line " + line + " ("));
		}
		Press("Submit");
		Location walker = Get("Amreen").GetComponent<Location>();
		Assert.True(Until(() => walker.IsMoving()));
		Assert.True(Until(() => !walker.IsMoving()));
		Assert.Equal(new Vector3(4f, 0f, 20f), walker.transform.position);

		SkipIntro();
		Assert.Equal((1, 20), Where("Amreen"));
		Assert.Equal((2, 20), Where("Varun"));
		Assert.Equal((3, 17), Where("Leela"));
		Assert.Equal((2, 21), Where("Lhinn"));
		Assert.Equal((3, 21), Where("Surion"));
		// Get finds Paimon in the scene, yet the unit manager does not list it.
		Assert.DoesNotContain(Get("Paimon"), UnitManager.Instance.GetUnits());
		Assert.True(Playing("Map_Music"));
		// A fade-in cancels a fade-out still running.
		MusicController music = GameObject.Find("Map_Music").GetComponent<MusicController>();
		// The 1 s fade-out is half done when the 1 s fade-in starts. Two seconds later both would
		// be over, so music still playing shows that the fade-out's stop never took effect.
		music.SoftStop(1f);
		Seconds(0.5f);
		music.SoftStart(1f);
		Seconds(2f);
		Assert.True(Playing("Map_Music") && music.FadeOver());
		// Scans the captured log for any line starting with "Exception".
		NoExceptions();
	}

	[Fact]
	public void TurnsGoByAgilityTheCursorGlidesToEachUnitAndTheDeadDropOut()
	{
		Load();
		SkipIntro();
		Assert.Equal("Amreen", Text("HeroName"));
		// HP 0 is set before any turn passes, and that alone keeps Lhinn out of the turn order, as
		// the sorted list below shows.
		Get("Lhinn").CurrentHP = 0;
		// Submit, a push down and two more Submits choose Defend and its target, which ends
		// Amreen's turn without combat.
		Press("Submit");
		Stick("Vertical", -1f);
		Press("Submit");
		Press("Submit");

		Cursor cursor = GameplayManager.Instance.Cursor;
		// Waits for the cursor to be both shown and in motion, which shows it glides to the next
		// unit rather than jumping there.
		Assert.True(Until(() => cursor.IsActivated() && cursor.Location.IsMoving()));
		List<string> turns = new List<string>();
		// Three player turns follow Amreen's. Each time, the cursor must sit on the acting unit's
		// tile, and TakeDefault ends the turn.
		for (int i = 0; i < 3; i++)
		{
			Assert.True(Until(() => State() == "MovementPhase"));
			turns.Add(Text("HeroName"));
			Assert.Equal(cursor.Location.location, Get(Text("HeroName")).Location);
			TakeDefault();
			Until(() => State() == "NextTurn");
		}
		// Sorting removes the order, so this checks only who acted: Leela, Surion and Varun once
		// each, and not Lhinn. The AiDoMove that follows shows the enemies move next.
		turns.Sort();
		Assert.Equal(new[] { "Leela", "Surion", "Varun" }, turns);
		Assert.True(Until(() => State() == "AiDoMove"));
		NoExceptions();
	}

	[Fact]
	public void UnitsOfTheSameAgilityEachKeepTheirTurn()
	{
		Load();
		// Every unit except Amreen gets agility 0, so all of those units tie.
		foreach (Unit unit in UnitManager.Instance.GetUnits())
			if (unit.name != "Amreen") Scenes.SetAbilityStat(unit, StatType.Agility, 0f);
		SkipIntro();
		Press("Submit");
		Stick("Vertical", -1f);
		Press("Submit");
		Press("Submit");
		// After Amreen defends, the next player turn goes to Varun, so the tie does not drop units
		// that share the value.
		Assert.True(NextTurn());
		Assert.Equal("Varun", Text("HeroName"));
		NoExceptions();
	}

	[Fact]
	public void TheArrowsMoveTheUnitInsideItsRangeAndCancelWalksItBack()
	{
		Load();
		SkipIntro();
		// Each push moves Amreen one tile at once: left from (1, 20) to (0, 20), then down to (0,
		// 19).
		Stick("Horizontal", -1f);
		Assert.Equal((0, 20), Where("Amreen"));
		Stick("Vertical", -1f);
		Assert.Equal((0, 19), Where("Amreen"));
		// A second push down and a push right are both refused, so Amreen stays at (0, 19).
		Stick("Vertical", -1f);
		Assert.Equal((0, 19), Where("Amreen"));
		Stick("Horizontal", 1f);
		Assert.Equal((0, 19), Where("Amreen"));

		// Cancel during movement walks Amreen back to (1, 20) and frees the cursor. A second
		// Cancel returns to MovementPhase, and Submit from there opens the command menu.
		Press("Cancel");
		Assert.True(Until(() => State() == "CursorInspection"));
		Assert.Equal((1, 20), Where("Amreen"));
		Press("Cancel");
		Assert.Equal("MovementPhase", State());
		Press("Submit");
		Assert.Equal("UnitCommandPhase", State());
		NoExceptions();
	}

	[Fact]
	public void TheCommandMenuSelectsWithTheArrowsAndSkipsMagicWithoutSpells()
	{
		Load();
		SkipIntro();
		Press("Submit");
		Assert.Equal("UnitCommandPhase", State());
		Assert.Equal("Attack", Text("CrossMenuDescription"));
		Stick("Vertical", -1f);
		Assert.Equal("Defend", Text("CrossMenuDescription"));
		// The left slot's button is not interactable for this unit, so pushing left keeps Defend
		// selected.
		Stick("Horizontal", -1f);
		Assert.Equal("Defend", Text("CrossMenuDescription"));
		Assert.False(GameObject.Find("CrossMenuLeft").GetComponent<Button>().interactable);
		Stick("Vertical", 1f);
		Assert.Equal("Attack", Text("CrossMenuDescription"));
		// Choosing Attack moves to SelectTarget, with the captain as the first target offered.
		Press("Submit");
		Assert.Equal("SelectTarget", State());
		Assert.Equal("Urayuran Captain", Text("EnemyName"));
		NoExceptions();
	}

	[Fact]
	public void AnAttackPlaysTheCombatSceneAndResolvesDamageCounterAndExperience()
	{
		Load();
		// Zero critical chance on both sides keeps the exchange to plain hits under the seeded
		// generator, so the numbers below are fixed.
		Scenes.SetAbilityStat(Get("Amreen"), StatType.CriticalChance, 0f);
		Scenes.SetAbilityStat(Get("Urayuran Captain"), StatType.CriticalChance, 0f);
		SkipIntro();
		TakeDefault();
		Assert.True(Until(() => State() == "ShowCombatScape"));
		// Both sides start from their HP pose, set after their class controllers.
		Animator heroSide = GameObject.Find("Hero").GetComponent<Animator>(), enemySide = GameObject.Find("Enemy").GetComponent<Animator>();
		// Both fractions start at 1 because both units are at full HP when the combat scene opens.
		Assert.Equal((1f, 1f), (heroSide.GetFloat("HitReaction-HPPercentage"), enemySide.GetFloat("HitReaction-HPPercentage")));
		// Each side of the slash is padded to three places, so 12 - 6 shows as "  6/ 12".
		Assert.True(Until(() => Text("EnemyHP") == "  6/ 12"));
		Assert.True(Until(() => State() == "ResolveCombatRound"));
		// Amreen's 6 damage halves the captain's 12 HP. The captain's 4-damage counter takes
		// Amreen from 16 to 12. The round gives Amreen 10 experience, which also shows as "+10
		// XP".
		Assert.Equal(6f, Get("Urayuran Captain").CurrentHP);
		Assert.Equal(12f, Get("Amreen").CurrentHP);
		Assert.Equal(10, Get("Amreen").GetExperience());
		Assert.Contains("Debug.Log: AttackHit! Urayuran Captain hits Amreen for 4 damage.", Log);
		Assert.Equal("+10 XP", UnityEngine.Object.FindObjectOfType<XPIndicatorScript>().XPGainText.GetComponent<TMPro.TextMeshPro>().text);
		Assert.True(NextTurn());
		// A final hit waits for its own animation's end, not for one left from before.
		UnityEngine.Random.State = new FixedRandom(1f);
		CombatAnimatorCommunicator hero = GameObject.Find("Hero").GetComponent<CombatAnimatorCommunicator>();
		CombatScapeController scape = UnityEngine.Object.FindObjectOfType<CombatScapeController>();
		// This AnimOver comes before the hit, and the step is then marked unfinished. With every
		// roll at 1, the step stays open for a full second after the HitEvent with intParameter
		// -1.
		hero.AnimOver();
		scape.CurrentStepOver = false;
		hero.HitEvent(new AnimationEvent { intParameter = -1 });
		Seconds(1f);
		Assert.False(scape.CurrentStepOver);
		// Only this second AnimOver, sent after the hit, lets the step finish within 0.6 s.
		hero.AnimOver();
		Seconds(0.6f);
		Assert.True(scape.CurrentStepOver);
		NoExceptions();
	}

	[Fact]
	public void DefendIsTheClassActionOnTheUnitItselfWithoutTheCombatScene()
	{
		Load();
		SkipIntro();
		Press("Submit");
		Stick("Vertical", -1f);
		// Choosing Defend still opens SelectTarget, and Submit takes the first target, which is
		// Amreen itself.
		Press("Submit");
		Assert.Equal("SelectTarget", State());
		Press("Submit");
		// Records the state at every check until another unit's MovementPhase begins, so a combat
		// scene shown for even one frame would be caught.
		HashSet<string> states = new HashSet<string>();
		Assert.True(Until(() => { states.Add(State()); return State() == "MovementPhase" && Text("HeroName") != "Amreen"; }));
		Assert.DoesNotContain("ShowCombatScape", states);
		Assert.Contains("Debug.Log: Nothing! Amreen defends Amreen for 0 damage.", Log);
		// Defending leaves Amreen's 16 HP as it was and gives no experience.
		Assert.Equal(16f, Get("Amreen").CurrentHP);
		Assert.Equal(0, Get("Amreen").GetExperience());
		NoExceptions();
	}

	[Fact]
	public void AnEnemyScoresWalksShowsItsIntentAndDefends()
	{
		Load();
		// Agility 500 puts this archer first, so the opening turn is an enemy's and SkipIntro
		// waits for AiDoMove.
		Scenes.SetAbilityStat(Get("Urayuran Archer (1)"), StatType.Agility, 500f);
		SkipIntro("AiDoMove");
		Assert.True(Until(() => State() == "AiShowIntent"));
		// By AiShowIntent the archer has walked to (6, 11), and the cursor then comes to rest on
		// its tile.
		Assert.Equal((6, 11), Where("Urayuran Archer (1)"));
		Cursor cursor = GameplayManager.Instance.Cursor;
		Assert.True(Until(() => cursor.IsActivated() && cursor.Location.location == Get("Urayuran Archer (1)").Location));
		// After the archer defends, the turn passes back to Amreen.
		Assert.True(NextTurn());
		Assert.Contains("Debug.Log: Nothing! Urayuran Archer defends Urayuran Archer for 0 damage.", Log);
		Assert.Equal("Amreen", Text("HeroName"));
		NoExceptions();
	}

	[Fact]
	public void TheLandWindowAndUnitWindowsFollowTheCursorAndTheActiveUnit()
	{
		Load();
		SkipIntro();
		Assert.True(Visible("HeroWindow"));
		Assert.Equal("Amreen", Text("HeroName"));
		// Cancel frees the cursor. One step down puts it on the captain's forest tile, which shows
		// the enemy window, the terrain name and its 25% damage value.
		Press("Cancel");
		Assert.True(Until(() => State() == "CursorInspection"));
		Stick("Vertical", -1f);
		Assert.True(Visible("EnemyWindow"));
		Assert.Equal("Urayuran Captain", Text("EnemyName"));
		Assert.Equal("Forest", Text("TerrainName"));
		Assert.Equal("25%", Text("TerrainDamageValue"));
		// One step left reaches a tile with no unit, which hides both unit windows. The step up
		// lands on grass.
		Stick("Horizontal", -1f);
		Assert.False(Visible("EnemyWindow"));
		Assert.False(Visible("HeroWindow"));
		Stick("Vertical", 1f);
		Assert.Equal("Grass", Text("TerrainName"));
		// The camera is still until it is put somewhere else.
		Assert.False(CameraManager.Instance.IsMoving());
		CameraManager.Instance.SetLocation(Get("Varun").transform);
		// The check right after SetLocation runs no frame, so IsMoving turns true within the call
		// itself.
		Assert.True(CameraManager.Instance.IsMoving());
		NoExceptions();
	}

	[Fact]
	public void TheEnemyLeadersFallBringsTheOutroThenTheVillage()
	{
		Load();
		// With 1 HP left, the captain falls to Amreen's default attack. Victory music then plays
		// and two outro lines run before VillageMap loads.
		Get("Urayuran Captain").CurrentHP = 1f;
		SkipIntro();
		TakeDefault();
		Assert.True(Until(() => State() == "CombatComplete"));
		Assert.True(Playing("Generic_Victory"));
		Assert.True(Said("Hero", "Outro line 1 (Amreen)"));
		Press("Submit");
		Assert.True(Said("Hero", "Outro line 2 (Amreen)"));
		Press("Submit");
		// Waits on the log line the engine writes for each scene load, not on a state.
		Assert.True(Until(() => Log.Contains("Scene loaded: VillageMap")));
		NoExceptions();
	}

	[Fact]
	public void ThePlayerLeadersFallBringsTheDefeatLinesThenTheBattleAgainWithKeptProgress()
	{
		Load();
		// Amreen gets level 3 and 30 experience but only 1 HP, so it falls in the exchange. The
		// captain's level is raised so its reset can be seen later.
		Unit amreen = Get("Amreen");
		amreen.level = 3;
		amreen.GiveExperience(30);
		amreen.CurrentHP = 1f;
		Get("Urayuran Captain").level = 5;
		// A snapshot of player progress taken before the battle, compared after the restart.
		string progress = Progress();
		SkipIntro();
		TakeDefault();
		Assert.True(Until(() => State() == "CombatComplete"));
		Assert.True(Playing("Generic_Defeat"));
		Assert.True(Said("Hero", "Defeat line 1 (Amreen)"));
		Press("Submit");
		// The third defeat line is read from the ally's bubble, not the hero's.
		Assert.True(Said("Ally", "Defeat line 3 (Paimon)"));
		Press("Submit");
		Assert.True(Said("Hero", "Second intro line 1 (Amreen)"));
		// Two WorldMap loads: the first from Load, the second from the restart after defeat.
		Assert.Equal(2, Log.FindAll(line => line == "Scene loaded: WorldMap").Count);
		// The player's units come back as they were, the enemies as the scene makes them.
		Assert.Equal(progress, Progress());
		// After the restart, Amreen is back at 16 HP and keeps level 3 and its experience, while
		// the captain is back at level 1.
		Assert.Equal((16f, 1), (Get("Amreen").CurrentHP, Get("Urayuran Captain").level));
		// The saved state is a copy: a bonus gained after the save is gone on a restore.
		ProgressManager.Instance.SaveState();
		Get("Amreen").ModifyBonusStat(StatType.Attack, 1f);
		ProgressManager.Instance.RestoreState();
		Assert.Empty(Get("Amreen").bonusStats);
		NoExceptions();
	}

	/// <summary>Each player unit's level and experience.</summary>
	static string Progress()
	{
		// Adds "name level experience; " for each player unit in the manager's order. A change in
		// either value for any player unit therefore makes two snapshots differ.
		string progress = "";
		foreach (Unit unit in UnitManager.Instance.GetUnits().FindAll(x => x.team == Unit.Team.Player))
			progress += unit.name + " " + unit.level + " " + unit.GetExperience() + "; ";
		return progress;
	}

	[Fact]
	public void WithBothLeadersDownTheBattleIsLost()
	{
		Load();
		SkipIntro();
		// Both leaders are down before any turn passes, and Amreen's Defend then ends the battle.
		// Only the defeat track plays, so the loss is chosen over the win.
		Get("Urayuran Captain").Die();
		Get("Amreen").CurrentHP = 0f;
		Press("Submit");
		Stick("Vertical", -1f);
		Press("Submit");
		Press("Submit");
		Assert.True(Until(() => State() == "CombatComplete"));
		Assert.True(Playing("Generic_Defeat"));
		Assert.False(Playing("Generic_Victory"));
	}

	[Fact]
	public void TheRollPicksCriticalDodgeOrHitAndTheDamageFollowsTheFormula()
	{
		new GameObject("DifficultyManager").AddComponent<DifficultyManager>();
		// A 2×1 grid of forest tiles that cost 2 and cut damage by 0.25, so the defender's damage
		// is multiplied by 0.75.
		MapTile[,] forest = Scenes.TileGrid(2, 1, (x, y) => Scenes.TerrainAsset("Forest", 0.25f, 2f));
		UnitClass soldier = Scenes.ClassAsset("Soldier", UnitType.Infantry, null, null);
		// Going by the stat order HP, MP, Attack, Defense, the attacker has 10 HP, Attack 10 and
		// Defense 1. The defender has 20 HP, Attack 5 and Defense 2.
		Unit attacker = Scenes.BattleUnit("Attacker", 0, forest[0, 0], soldier, null, 10f, 0f, 10f, 1f);
		Unit defender = Scenes.BattleUnit("Defender", 1, forest[1, 0], soldier, null, 20f, 0f, 5f, 2f);
		Frames(1);
		AttackAction attack = Scenes.AttackAsset("Strike", 1f, 1f);
		// The state machine is never run; the test calls only CreateSequenceAttackAction.
		InitiateCombatRound round = new InitiateCombatRound(new StateMachine<GameState>());
		(CombatSequence.Result, float) Roll(float roll)
		{
			// Pins every roll to the given value, then builds one swing and returns its outcome
			// and damage.
			UnityEngine.Random.State = new FixedRandom(roll);
			CombatSequence.Action swing = round.CreateSequenceAttackAction(attacker, defender, attack);
			return (swing.result, swing.potency);
		}

		// With 10% critical and 10% dodge, a roll of 0.5 is a plain hit, 0.95 is a critical and
		// 0.05 is a miss. The critical gives 7.875, which comes out as 7.
		attacker.baseStats.Add(new StatModifier { type = StatType.CriticalChance, value = 10f });
		defender.baseStats.Add(new StatModifier { type = StatType.DodgeChance, value = 10f });
		Assert.Equal((CombatSequence.Result.AttackHit, 6f), Roll(0.5f));          // (10 - 2) * 0.75
		Assert.Equal((CombatSequence.Result.AttackCritical, 7f), Roll(0.95f));    // (12.5 - 2) * 0.75
		Assert.Equal((CombatSequence.Result.AttackMiss, 0f), Roll(0.05f));

		// The defender's 5 of 20 HP is a quarter, so its dodge catches a roll of 0.25.
		defender.GetClass().IsSurvivor = true;
		defender.CurrentHP = 5f;
		Assert.Equal(CombatSequence.Result.AttackMiss, Roll(0.25f).Item1);      // dodge tripled at a quarter HP
		attacker.GetClass().IsScrapper = true;
		attacker.CurrentHP = 2f;
		// 9.75 comes out as 9. The survivor's raised dodge still lets a roll of 0.5 through.
		Assert.Equal((CombatSequence.Result.AttackHit, 9f), Roll(0.5f));          // (15 - 2) * 0.75
		attacker.GetClass().IsScrapper = false;
		attacker.GetClass().IsAssassin = true;
		Assert.Equal((CombatSequence.Result.AttackCritical, 9f), Roll(0.5f));     // (10 * 1.5 - 2) * 0.75

		attacker.GetClass().IsAssassin = false;
		// Defense 22 against Attack 10 gives less than nothing, yet the hit still deals 1.
		defender.baseStats.Add(new StatModifier { type = StatType.Defense, value = 20f });
		Assert.Equal((CombatSequence.Result.AttackHit, 1f), Roll(0.5f));
		// Puts back an unseeded generator, so the fixed roll does not carry over.
		UnityEngine.Random.State = new System.Random();
	}

	[Fact]
	public void ACounterNeedsTheAttackerInRangeAndADoubleAttackSwingsAgain()
	{
		Load();
		// Agility 500 gives Leela the first turn. Her hit on the soldier is the only " hits "
		// line, so the soldier does not counter.
		Scenes.SetAbilityStat(Get("Leela"), StatType.Agility, 500f);
		// A 100% double-attack chance makes Amreen swing again after the captain's counter.
		Scenes.SetAbilityStat(Get("Amreen"), StatType.DoubleAttackChance, 100f);
		Scenes.SetAbilityStat(Get("Amreen"), StatType.CriticalChance, 0f);
		Scenes.SetAbilityStat(Get("Urayuran Captain"), StatType.CriticalChance, 0f);
		SkipIntro();
		Assert.Equal("Leela", Text("HeroName"));
		TakeDefault();
		Assert.True(NextTurn());
		List<string> swings = Log.FindAll(line => line.Contains(" hits "));
		Assert.Equal(new[] { "Debug.Log: AttackHit! Leela hits Urayuran Soldier for 1 damage." }, swings);

		Assert.Equal("Amreen", Text("HeroName"));
		TakeDefault();
		Assert.True(Until(() => State() == "ResolveCombatRound"));
		// Skips Leela's line, then takes Amreen's hit, the counter and the second hit, in that
		// order.
		swings = Log.FindAll(line => line.Contains(" hits ")).GetRange(1, 3);
		Assert.Equal(new[]
		{
			"Debug.Log: AttackHit! Amreen hits Urayuran Captain for 6 damage.",
			"Debug.Log: AttackHit! Urayuran Captain hits Amreen for 4 damage.",
			"Debug.Log: AttackHit! Amreen hits Urayuran Captain for 6 damage.",
		}, swings);
		NoExceptions();
	}

	[Fact]
	public void ExperienceForARoundIsClampedBetweenItsLimits()
	{
		Load();
		Scenes.SetAbilityStat(Get("Leela"), StatType.Agility, 500f);
		// The soldier dodges every attack, so Leela's miss deals 0 damage yet still gives 1
		// experience, the floor.
		Scenes.SetAbilityStat(Get("Urayuran Soldier (1)"), StatType.DodgeChance, 100f);
		// The captain is level 10 with 6 HP, so Amreen's 6-damage hit kills it. The 57 experience
		// this earns is clamped to 40.
		Get("Urayuran Captain").level = 10;
		Get("Urayuran Captain").CurrentHP = 6f;
		Scenes.SetAbilityStat(Get("Amreen"), StatType.CriticalChance, 0f);
		SkipIntro();
		TakeDefault();
		Assert.True(NextTurn());
		Assert.Contains("Debug.Log: AttackMiss! Leela hits Urayuran Soldier for 0 damage.", Log);
		Assert.Equal(1, Get("Leela").GetExperience());
		TakeDefault();
		Assert.True(Until(() => State() == "ResolveCombatRound"));
		Assert.Equal(40, Get("Amreen").GetExperience());                         // (10 + 20) * 1.9 = 57
		NoExceptions();
	}

	[Fact]
	public void AnEnemyPicksTheAttackThatKills()
	{
		Load();
		// This soldier acts first and can move 3 tiles. Varun has 3 HP, and Surion has 20 of 20.
		Scenes.SetAbilityStat(Get("Urayuran Soldier (1)"), StatType.Agility, 500f);
		Scenes.SetAbilityStat(Get("Urayuran Soldier (1)"), StatType.Move, 3f);
		Scenes.SetAbilityStat(Get("Surion"), StatType.HP, 20f);
		Get("Varun").CurrentHP = 3f;
		Get("Surion").CurrentHP = 20f;
		// EnemyInsanityRate is set to 0 before the soldier's turn.
		DifficultyManager.EnemyInsanityRate = 0f;
		SkipIntro("AiDoMove");
		Assert.True(Until(() => State() == "ResolveCombatRound"));
		Assert.Equal(Get("Varun"), Get("Urayuran Soldier (1)").AI_LastAttackedTarget);
		Assert.True(Get("Varun").Dead());
		// The AI attacks Varun, who dies, and leaves Leela at 12 HP and Surion at 20.
		Assert.Equal((12f, 20f), (Get("Leela").CurrentHP, Get("Surion").CurrentHP));
		NoExceptions();
	}

	/// <summary>A cutscene event that notes when it runs or is skipped.</summary>
	class Noted : CutsceneEvent
	{
		readonly List<string> notes;
		readonly string name;
		public Noted(List<string> notes, string name) { this.notes = notes; this.name = name; }
		/// <summary>
		/// Execute and Skip each add one note, so the list shows which path ran for each event and
		/// in what order.
		/// </summary>
		public override void Execute() { notes.Add(name); }
		public override void Skip() { notes.Add("skipped " + name); }
	}

	[Fact]
	public void AScriptRunsItsEventsInOrderAndSkipsTheRestOnceSkipped()
	{
		List<string> notes = new List<string>();
		ScriptedEvent script = new ScriptedEvent();
		script.Add(new Noted(notes, "a"));
		script.Add(new WaitEvent(1f));
		script.Add(new Noted(notes, "b"));
		// A null entry between "b" and the second wait. The run below passes it without a note.
		script.Add(null);
		script.Add(new WaitEvent(1f));
		script.Add(new Noted(notes, "c"));

		// The first Tick runs "a" and starts the one-second wait. Nothing more runs at 0.5 s; at
		// 1.1 s the wait is over and "b" runs.
		script.Tick();
		Assert.Equal(new[] { "a" }, notes);
		Seconds(0.5f);
		script.Tick();
		Assert.Equal(new[] { "a" }, notes);
		Seconds(0.6f);
		script.Tick();
		Assert.Equal(new[] { "a", "b" }, notes);
		// After Skip, the script stays active through the second wait. Once that wait is over, "c"
		// gets Skip instead of Execute and the script ends.
		script.Skip();
		script.Tick();
		Assert.True(script.IsActive());
		Seconds(1.1f);
		script.Tick();
		Assert.Equal(new[] { "a", "b", "skipped c" }, notes);
		Assert.False(script.IsActive());
	}

	[Fact]
	public void AnExplosionTakesAFreeOneFromThePool()
	{
		MapTile tile = Scenes.TileGrid(2, 1, (x, y) => Scenes.TerrainAsset("Field", 0f, 1f))[1, 0];
		VFXPoolManager pool = new GameObject("VFXPoolManager").AddComponent<VFXPoolManager>();
		GameObject blast = new GameObject("Explosion");
		pool.ExplosionObjects = new List<GameObject> { blast };
		pool.SpawnExplosion(tile);
		// A new GameObject starts active, so the pool does not take it, and it stays where it was.
		Assert.NotEqual(tile.transform.position, blast.transform.position);
		// Once deactivated, the object counts as free: the next spawn activates it and puts it on
		// the tile.
		blast.SetActive(false);
		pool.SpawnExplosion(tile);
		Assert.True(blast.activeSelf);
		Assert.Equal(tile.transform.position, blast.transform.position);
	}
}
