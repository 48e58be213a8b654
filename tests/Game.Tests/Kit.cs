using System.Collections.Generic;
using StandIn;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helpers: each test starts from an empty engine, and builds the objects it needs the way a
/// scene file would.
/// </summary>
public abstract class EngineTest
{
	protected EngineTest()
	{
		Engine.Reset();
		Engine.Output = line => Log.Add(line);
	}

	protected readonly List<string> Log = new List<string>();

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.Frame();
	}

	protected static void Seconds(float seconds)
	{
		Frames(Mathf.CeilToInt(seconds / Engine.FrameStep));
	}

	protected static TerrainType Terrain(string name, float cost, float landEffect = 0f)
	{
		TerrainType terrain = ScriptableObject.CreateInstance<TerrainType>();
		terrain.name = name;
		terrain.DisplayName = name;
		terrain.landEffect = landEffect;
		terrain.movementCost = new List<TerrainType.MovementCost>();
		foreach (UnitType type in System.Enum.GetValues(typeof(UnitType)))
			terrain.movementCost.Add(new TerrainType.MovementCost { unit = type, cost = cost });
		return terrain;
	}

	protected static MapTile Tile(int x, int y, TerrainType terrain)
	{
		GameObject go = new GameObject("Tile " + x + "," + y);
		go.tag = "Terrain";
		go.transform.position = new Vector3(x, 0f, y);
		MapTile tile = go.AddComponent<MapTile>();
		tile.type = terrain;
		return tile;
	}

	protected static Unit MakeUnit(string name, int team, MapTile at, UnitType type = UnitType.Infantry, float move = 3f, float hp = 10f, float attack = 5f, float defense = 1f)
	{
		GameObject go = new GameObject(name);
		go.transform.position = at.transform.position;
		go.AddComponent<Animator>();
		Location location = go.AddComponent<Location>();
		location.location = at;
		Unit unit = go.AddComponent<Unit>();
		unit.team = team;
		unit.displayName = name;
		unit.unitClass = ScriptableObject.CreateInstance<UnitClass>();
		unit.unitClass.type = type;
		unit.baseStats = new List<StatModifier>
		{
			new StatModifier { type = StatType.HP, value = hp },
			new StatModifier { type = StatType.Move, value = move },
			new StatModifier { type = StatType.Attack, value = attack },
			new StatModifier { type = StatType.Defense, value = defense },
			new StatModifier { type = StatType.Agility, value = 5f },
		};
		return unit;
	}
}
