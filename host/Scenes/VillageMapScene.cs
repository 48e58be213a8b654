// Scene builder for VillageMap: the village explored after the victory (ExplorationManager and its
// FreeMovement), its villagers, story triggers, door, roof and crops. Terrains, classes and units
// come from the battle's makers (WorldMapScene.cs).
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The village grid is VillageWidth by VillageHeight tiles, [0,0] at the bottom left.</summary>
	const int VillageWidth = 42, VillageHeight = 24;

	/// <summary>
	/// Blocks of impassable terrain, { x0, y0, x1, y1, kind } with kind 1 = wall, 2 = water, 0 =
	/// grass again (inside a wall block); later blocks paint over earlier ones.
	/// </summary>
	static readonly int[][] VillageBlocks =
	{
		new[] { 32, 0, 38, 4, 1 }, new[] { 33, 1, 37, 3, 0 }, new[] { 35, 4, 35, 4, 0 }, // home, its door
		new[] { 2, 1, 4, 2, 1 }, new[] { 6, 1, 8, 2, 1 }, new[] { 16, 1, 18, 2, 1 },      // houses 1 to 3
		new[] { 20, 1, 22, 2, 1 }, new[] { 26, 1, 28, 2, 1 },                              // houses 4 and 5
		new[] { 14, 9, 17, 11, 1 }, new[] { 2, 12, 3, 14, 1 }, new[] { 0, 19, 5, 23, 1 }, // bar, windmill, forest
		new[] { 24, 11, 28, 14, 2 },                                                       // pond
	};

	/// <summary>
	/// Story triggers: name, x, y, width (along x), depth (along y), whether Submit is needed
	/// inside. Each plays once, except Paimon's talk.
	/// </summary>
	static readonly (string name, int x, int y, int width, int depth, bool click)[] VillageStories =
	{
		("PondEvent", 26, 9, 1, 1, false), ("PaimonEvent", 26, 10, 3, 1, true),
		("HomeEvent", 35, 2, 1, 1, false), ("HomeBedroomEvent", 33, 1, 1, 1, true),
		("HomeBookshelfEvent", 37, 3, 1, 1, true), ("House1Event", 3, 3, 1, 1, true),
		("House2Event", 7, 3, 1, 1, true), ("House3Event", 17, 3, 1, 1, true),
		("House4Event", 21, 3, 1, 1, true), ("House5Event", 27, 3, 1, 1, true),
		("BarEvent", 15, 8, 1, 1, true), ("WindmillEvent", 4, 13, 1, 1, true),
		("GardenEvent", 30, 6, 1, 1, true), ("ForestEvent", 8, 15, 1, 1, false),
		("EndDemoEvent", 0, 9, 1, 5, false),
	};

	public static void VillageMap()
	{
		MapSceneManagers();
		Make("TriggerManager").AddComponent<TriggerManager>();
		GameObject fade = Make("FadeCanvas");
		fade.AddComponent<Canvas>();
		fade.AddComponent<CanvasGroup>().alpha = 0f;
		fade.AddComponent<Fade>();
		foreach (string sound in new[] { "Generic_FootStep2", "Generic_FootStep3", "Generic_Door" })
			BattleSound(Make(sound));

		// The battle's classes, and its units' HP and MP, so the windows show the same.
		MapTile[,] tiles = VillageTiles();
		UnitClass archer = ClassAsset("Archer", UnitType.Archer, null, null);
		Unit amreen = VillageUnit("Amreen", tiles[38, 8], ClassAsset("Swordsman", UnitType.Infantry, null, null), 16);
		amreen.IsPlayerControlled = true;
		Unit surion = VillageUnit("Surion", tiles[36, 7], ClassAsset("Mage", UnitType.Mage, null, null), 11);
		Unit lhinn = VillageUnit("Lhinn", tiles[37, 8], archer, 12);
		Unit varun = VillageUnit("Varun", tiles[39, 9], ClassAsset("Cavalier", UnitType.Cavalry, null, null), 14);
		VillageUnit("Paimon", tiles[26, 11], ClassAsset("Spirit", UnitType.Flying, null, null), 10);
		VillageUnit("Leela", tiles[40, 7], archer, 12).gameObject.AddComponent<WanderingNpc>();
		foreach (Unit caster in new[] { varun, lhinn, surion })
			SetAbilityStat(caster, StatType.MP, 8f);
		Make("ExplorationManager").AddComponent<ExplorationManager>().explorationUnit = amreen;

		foreach (var story in VillageStories)
		{
			TriggerCutscene trigger = VillageVolume(story.name, story.x, story.y, story.width, story.depth).AddComponent<TriggerCutscene>();
			trigger.cutsceneName = story.name;
			trigger.RequireClick = story.click;
			trigger.onlyTriggerOnce = story.name != "PaimonEvent";
		}

		// The home's door opens as Amreen steps on it; the roof hides inside and shows outside.
		GameObject door = Make("HomeDoor");
		door.transform.position = tiles[35, 4].transform.position;
		VillageVolume("HomeDoorTrigger", 35, 4).AddComponent<DoorTrigger>().DoorObj = door;
		GameObject roof = Make("HomeRoof");
		EnterHouseTrigger inside = VillageVolume("HomeInside", 35, 3).AddComponent<EnterHouseTrigger>();
		inside.RoofTop = roof;
		inside.SetTo = false;
		EnterHouseTrigger outside = VillageVolume("HomeOutside", 35, 5).AddComponent<EnterHouseTrigger>();
		outside.RoofTop = roof;
		outside.SetTo = true;

		// Two rows of corn bend together: the second row's collider forwards to the first.
		GameObject corn = VillageVolume("Corn", 12, 3);
		corn.AddComponent<CornCursh>().MyANM = Animate(corn);
		VillageVolume("Corn (1)", 12, 5).AddComponent<ExtraCollider>().MyParent = corn;
	}

	/// <summary>The tiles, tagged Terrain: grass, with walls and water painted from VillageBlocks.</summary>
	static MapTile[,] VillageTiles()
	{
		TerrainType[] kinds = { TerrainAsset("Grass", 0f, 1f), TerrainAsset("Wall", 0f, 255f), TerrainAsset("Water", 0f, 255f, 255f, 255f, 1f, 255f) };
		int[,] kind = new int[VillageWidth, VillageHeight];
		foreach (int[] block in VillageBlocks)
			for (int x = block[0]; x <= block[2]; x++)
				for (int y = block[1]; y <= block[3]; y++)
					kind[x, y] = block[4];
		return TileGrid(VillageWidth, VillageHeight, (x, y) => kinds[kind[x, y]]);
	}

	/// <summary>A unit of the player's side, with a small collider that the triggers see.</summary>
	public static Unit VillageUnit(string name, MapTile tile, UnitClass unitClass, float hp)
	{
		Unit unit = BattleUnit(name, Unit.Team.Player, tile, unitClass, null, hp);
		unit.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1f, 0.5f);
		return unit;
	}

	/// <summary>A trigger box over width by depth tiles, centred on the tile [x, y].</summary>
	public static GameObject VillageVolume(string name, float x, float y, float width = 1f, float depth = 1f)
	{
		GameObject go = Make(name);
		go.transform.position = new Vector3(x, 0f, y);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(width, 1f, depth);
		return go;
	}
}
