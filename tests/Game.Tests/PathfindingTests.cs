using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class PathfindingTests : EngineTest
{
	[Fact]
	public void MoveRangeSpendsTheMoveStatOnTerrainCostsAndStopsAtEnemies()
	{
		Unit hero = null;
		Engine.Build(() =>
		{
			new GameObject("MapManager").AddComponent<MapManager>();
			new GameObject("UnitManager").AddComponent<UnitManager>();
			TerrainType plains = Scenes.TerrainAsset("Plains", 0f, 1f), forest = Scenes.TerrainAsset("Forest", 0f, 2f), wall = Scenes.TerrainAsset("Wall", 0f, 255f);
			MapTile[,] tiles = Scenes.TileGrid(5, 3, (x, y) => (x, y) == (1, 0) ? forest : (x, y) == (1, 2) ? wall : plains);
			UnitClass soldier = Scenes.ClassAsset("Soldier", UnitType.Infantry, null, null);
			// HP, MP, Attack, Defense, Agility, Move.
			hero = Scenes.BattleUnit("Hero", Unit.Team.Player, tiles[0, 1], soldier, null, 10f, 0f, 5f, 1f, 5f, 3f);
			Scenes.BattleUnit("Foe", 1, tiles[2, 1], soldier, null, 10f);
		});

		List<MapTile> reach = Pathfinding.GetMovementTiles(hero);

		// From (0,1) with 3 points: plains cost 1, the forest at (1,0) costs 2, the wall at (1,2)
		// is closed and the enemy at (2,1) shuts the way east.
		var expected = new[] { (0, 1), (0, 0), (0, 2), (1, 1), (1, 0) };
		Assert.Equal(expected.OrderBy(t => t), reach.Select(t => (t.x, t.y)).OrderBy(t => t));
		Assert.Equal((0, 1), (reach[0].x, reach[0].y));
	}
}
