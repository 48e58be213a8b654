// Scene builder for WorldMap: the first battle (intro cutscene, rounds, combat scene, ending) on a
// grid of terrain tiles, with the ten units its cutscenes name. The terrain, action, class and unit
// makers are public so other scenes and the tests can reuse them.
using System.Collections.Generic;
using StandIn;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The battle grid is BattleWidth by BattleHeight tiles, [0,0] at the bottom left.</summary>
	const int BattleWidth = 8, BattleHeight = 30;

	public static void WorldMap()
	{
		MapSceneManagers();
		Make("DifficultyManager").AddComponent<DifficultyManager>();
		Make("VFXPoolManager").AddComponent<VFXPoolManager>().ExplosionObjects = new List<GameObject>();
		BattleGameplayManager();

		GameObject fade = Make("FadeCanvas");
		fade.AddComponent<Canvas>();
		fade.AddComponent<CanvasGroup>();
		fade.AddComponent<Fade>();
		Animate(Make("Map_Visual"));
		foreach (string sound in new[] { "Generic_FootStep2", "Generic_FootStep3", "Generic_Victory", "Generic_Defeat" })
			BattleSound(Make(sound));
		BattleMusic("IntroCutscene_Music");
		GameObject mapMusic = BattleMusic("Map_Music");
		mapMusic.AddComponent<MusicAutoCrossFader>().CombatScape = BattleCombatScape();

		// Costs per UnitType: Infantry, Archer, Cavalry, Flying, Mage.
		TerrainType[] grounds =
		{
			TerrainAsset("Grass", 0f, 1f),
			TerrainAsset("Forest", 0.25f, 2f, 2f, 3f, 1f, 2f),
			TerrainAsset("Water", 0f, 255f, 255f, 255f, 1f, 255f),
		};
		Make("GameDataManager").AddComponent<GameDataManager>().moveCostData = MoveCostTable(grounds);
		MapTile[,] tiles = TileGrid(BattleWidth, BattleHeight, (x, y) => grounds[BattleGround(x, y)]);

		DefendAction defend = DefendAsset("Defend");
		AttackAction melee = AttackAsset("MeleeAttack", 1f, 1f), bow = AttackAsset("BowAttack", 1f, 2f);
		RuntimeAnimatorController combatant = CombatantController();
		UnitClass archer = ClassAsset("Archer", UnitType.Archer, defend, combatant);
		// Stats in StatType order: HP, MP, Attack, Defense, Agility, Move, CriticalChance, DodgeChance,
		// DoubleAttackChance, CounterAttackChance. Agility rolled x0.5 to x1.5 still puts Amreen first
		// in every round and the enemies last; the captain and the soldier hold their ground and
		// always strike back, so a few attacks decide the battle.
		List<Unit> units = new List<Unit>
		{
			BattleUnit("Amreen", 0, tiles[4, 28], ClassAsset("Swordsman", UnitType.Infantry, defend, combatant), melee, 16, 0, 10, 3, 40, 4, 10),
			BattleUnit("Varun", 0, tiles[5, 28], ClassAsset("Cavalier", UnitType.Cavalry, defend, combatant), melee, 14, 0, 8, 3, 12, 5),
			BattleUnit("Leela", 0, tiles[6, 28], archer, bow, 12, 0, 7, 2, 11, 4),
			BattleUnit("Lhinn", 0, tiles[5, 29], archer, bow, 12, 0, 7, 2, 10, 4),
			BattleUnit("Surion", 0, tiles[6, 29], ClassAsset("Mage", UnitType.Mage, defend, combatant), melee, 11, 0, 6, 1, 10, 4),
			BattleUnit("Paimon", 0, tiles[7, 29], ClassAsset("Spirit", UnitType.Flying, defend, combatant), melee, 10, 0, 5, 1, 10, 5),
			BattleUnit("Urayuran Captain", 1, tiles[1, 19], ClassAsset("Captain", UnitType.Infantry, defend, combatant), melee, 12, 0, 7, 2, 3, 0, 10, 0, 0, 100),
			BattleUnit("Urayuran Soldier (1)", 1, tiles[4, 18], ClassAsset("Soldier", UnitType.Infantry, defend, combatant), melee, 18, 0, 12, 6, 3, 0, 0, 0, 0, 100),
			BattleUnit("Urayuran Archer (7)", 1, tiles[2, 6], archer, bow, 10, 0, 6, 1, 3, 0),
			BattleUnit("Urayuran Archer (1)", 1, tiles[6, 8], archer, bow, 10, 0, 6, 1, 3, 3),
		};
		Make("BarksManager").AddComponent<BarksManager>().ListOfAllBarks = new List<IndividualBark>();
		foreach (Unit unit in units)
		{
			unit.IsPlayerControlled = unit.team == Unit.Team.Player;
			unit.IsLeader = unit.name == "Amreen" || unit.name == "Urayuran Captain";
		}
		EquipBattleUnits();
	}

	/// <summary>
	/// The terrain kind at a tile (0 grass, 1 forest, 2 water): a river across y = 12 with a ford
	/// at its east end, and the captain's wood.
	/// </summary>
	static int BattleGround(int x, int y)
	{
		if (y == 12 && x < 6) return 2;
		if (x <= 2 && (y == 18 || y == 19)) return 1;
		return 0;
	}

	/// <summary>The gameplay manager, with its cursor and highlight prefabs and its menu sounds.</summary>
	static void BattleGameplayManager()
	{
		GameObject cursor = Engine.Prefab("Cursor");
		cursor.AddComponent<Location>();
		Make("CursorSprite", cursor).AddComponent<SpriteRenderer>();
		Set(cursor.AddComponent<Cursor>(), "cursorSprites", new List<Sprite> { new Sprite { name = "CursorSprite" } });

		GameObject go = Make("GameplayManager");
		GameplayManager gameplay = go.AddComponent<GameplayManager>();
		gameplay.cursorPrefab = cursor;
		gameplay.highlightPrefab = Engine.Prefab("Highlight");
		gameplay.commandChanged = BattleSound(go);
		gameplay.commandSubmitted = BattleSound(go);
		gameplay.commandCancelled = BattleSound(go);
	}

	/// <summary>
	/// An audio source with an (empty) clip of its object's name, played at its channel's volume.
	/// </summary>
	static AudioSource BattleSound(GameObject go, PlayerVolumeHandler.AudioSourceVolumeType channel = PlayerVolumeHandler.AudioSourceVolumeType.Sound)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = new AudioClip { name = go.name };
		PlayerVolumeHandler volume = go.AddComponent<PlayerVolumeHandler>();
		volume.AudioSourceIsType = channel;
		volume.AudioSourceAffected = source;
		return source;
	}

	/// <summary>A piece of music that cutscenes fade in and out by its name.</summary>
	static GameObject BattleMusic(string name)
	{
		GameObject go = Make(name);
		BattleSound(go, PlayerVolumeHandler.AudioSourceVolumeType.Music);
		go.AddComponent<MusicController>();
		return go;
	}

	/// <summary>
	/// The combat scene, its objects tagged CombatScape. Its controller opens on Trigger (starting
	/// its music, then TransitOver), swaps sides on a swap request (SwapBGNow, then TransitOver),
	/// closes on the next Trigger and, closed, pauses its music. Hero, Enemy and Ally take their
	/// clips from the class controllers; each side has a damage number.
	/// </summary>
	static GameObject BattleCombatScape()
	{
		GameObject scape = Make("CombatScape", null, "CombatScape");
		RuntimeAnimatorController controller = new RuntimeAnimatorController()
			.AddState("Closed").AddState("Opening", 0.5f, "Open").AddState("Open")
			.AddState("Closing", 0.5f, "Closed").AddState("Swapping", 0.5f, "Open")
			.AddTransition("Trigger", "Opening", "Closed").AddTransition("Trigger", "Closing", "Open")
			.AddEvent("Closed", 0f, "DeactivateForMusic", 1).AddEvent("Opening", 0f, "ActivateForMusic")
			.AddEvent("Opening", 0.45f, "TransitOver")
			.AddEvent("Swapping", 0.2f, "SwapBGNow").AddEvent("Swapping", 0.45f, "TransitOver");
		foreach (string swap in new[] { "SwapRequestEnemyForSpellCasting", "SwapRequestForArcheryToHero", "SwapRequestForArcheryToEnemy" })
			controller.AddTransition(swap, "Swapping", "Open");
		Animate(scape, controller);
		CombatScapeController control = scape.AddComponent<CombatScapeController>();
		control.EmptyHeroController = new AnimatorOverrideController();
		control.EmptyEnemyController = new AnimatorOverrideController();

		GameObject sequence = Make("CombatSequence", scape, "CombatScape");
		control.CombatSequenceMusic = BattleSound(sequence, PlayerVolumeHandler.AudioSourceVolumeType.Music);
		foreach (string name in new[] { "ImageScape", "GroundTile", "AllyGroundTile" })
			Make(name, scape, "CombatScape").AddComponent<SpriteRenderer>();
		foreach (string side in new[] { "Hero", "Enemy", "Ally" })
		{
			GameObject combatant = Make(side, scape, "CombatScape");
			Animate(combatant);
			combatant.AddComponent<CombatAnimatorCommunicator>();
			GameObject numbers = Make(side + "DamageNumbersController", scape, "CombatScape");
			GameObject number = Make(side + "DamageNumberObject", numbers);
			numbers.AddComponent<DamageNumberControllerScript>().BigDamageNumberObject = number;
			Animate(number, new RuntimeAnimatorController().AddState("Hidden").AddState("TotalDamageNumber_Show", 1f, "Hidden"));
			Make(side + "DamageNumber", number).AddComponent<TMPro.TextMeshPro>();
		}
		return scape;
	}

	/// <summary>
	/// The combatscape clips every class shares: Attack and CriticalAttack each strike once (the
	/// final HitEvent) and then end (AnimOver).
	/// </summary>
	public static RuntimeAnimatorController CombatantController()
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController().AddState("Idle").AddTransition("Reset", "Idle");
		foreach (string attack in new[] { "Attack", "CriticalAttack" })
			controller.AddState(attack, 1f, "Idle").AddTransition(attack, attack)
				.AddEvent(attack, 0.4f, "HitEvent", -1).AddEvent(attack, 0.8f, "AnimOver");
		return controller;
	}

	/// <summary>
	/// A terrain: its name (also the localization key of its display name), land effect and the
	/// cost of entering it per UnitType in the enum's order; one cost stands for every type.
	/// </summary>
	public static TerrainType TerrainAsset(string name, float landEffect, params float[] costs)
	{
		TerrainType terrain = ScriptableObject.CreateInstance<TerrainType>();
		terrain.name = name;
		terrain.DisplayName = name;
		terrain.landEffect = landEffect;
		terrain.movementCost = new List<TerrainType.MovementCost>();
		foreach (UnitType type in System.Enum.GetValues(typeof(UnitType)))
			terrain.movementCost.Add(new TerrainType.MovementCost { unit = type, cost = costs[Mathf.Min((int)type, costs.Length - 1)] });
		return terrain;
	}

	/// <summary>The move-cost CSV: a column per terrain, a row per UnitType, the terrains' own costs.</summary>
	static TextAsset MoveCostTable(TerrainType[] terrains)
	{
		string csv = "UnitType";
		foreach (TerrainType terrain in terrains)
			csv += "," + terrain.name;
		foreach (UnitType type in System.Enum.GetValues(typeof(UnitType)))
		{
			csv += "\n" + type;
			foreach (TerrainType terrain in terrains)
				csv += "," + terrain.GetCost(type);
		}
		return new TextAsset(csv);
	}

	/// <summary>A basic attack reaching from minRange to maxRange tiles.</summary>
	public static AttackAction AttackAsset(string name, float minRange, float maxRange)
	{
		AttackAction attack = ScriptableObject.CreateInstance<AttackAction>();
		attack.name = name;
		attack.displayName = name;
		attack.minRange = minRange;
		attack.maxRange = maxRange;
		return attack;
	}

	/// <summary>A defend action; its name is the localization key of the command menu's label.</summary>
	public static DefendAction DefendAsset(string name)
	{
		DefendAction defend = ScriptableObject.CreateInstance<DefendAction>();
		defend.name = name;
		defend.displayName = name;
		defend.actionDescription = "defends";
		defend.hostile = false;
		return defend;
	}

	/// <summary>A unit class; its name is the localization key of its display name.</summary>
	public static UnitClass ClassAsset(string name, UnitType type, UnitAction defendAction, RuntimeAnimatorController combatant)
	{
		UnitClass unitClass = ScriptableObject.CreateInstance<UnitClass>();
		unitClass.name = name;
		unitClass.displayName = name;
		unitClass.type = type;
		unitClass.defendAction = defendAction;
		unitClass.CombatScapeAnimationController = combatant;
		return unitClass;
	}

	/// <summary>
	/// A unit on a tile: its walking animator, Location, class, basic attack and base stats, given in
	/// StatType order. Its display name (the localization key) is its name without a " (n)" suffix;
	/// its voice carries that name and no barks.
	/// </summary>
	public static Unit BattleUnit(string name, int team, MapTile tile, UnitClass unitClass, AttackAction attack, params float[] stats)
	{
		GameObject go = Make(name);
		go.transform.position = tile.transform.position;
		WalkingAnimator(go);
		go.AddComponent<Location>().location = tile;
		Unit unit = go.AddComponent<Unit>();
		unit.displayName = name.Contains(" (") ? name.Substring(0, name.IndexOf(" (")) : name;
		unit.team = team;
		unit.unitClass = unitClass;
		unit.basicAttack = attack;
		unit._myVoice = new UnitVoice { Unit_DisplayName = unit.displayName };
		unit.baseStats = new List<StatModifier>();
		for (int i = 0; i < stats.Length; i++)
			unit.baseStats.Add(new StatModifier { type = (StatType)i, value = stats[i] });
		return unit;
	}
}
