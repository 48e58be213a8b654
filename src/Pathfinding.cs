using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Algorithms for navigating and searching map space.
/// </summary>
public static class Pathfinding
{
    /// <summary>
    /// Calculate the search range for a given unit and range, assuming all
    /// starting space is occupied by the given unit.
    /// </summary>
    /// <param name="startTile">The start position.</param>
    /// <param name="range">The range to calculate.</param>
    /// <param name="obstacles">The list of obstacles to look around.</param>
    /// <param name="moveCostUnit">The unit to use to calculate movement cost of tiles.</param>
    /// <returns>A list of path nodes that unit can reach.</returns>
    private static List<PathNode> FindPathsInRange(MapTile startTile, float range, List<MapTile> obstacles = null, Unit moveCostUnit = null)
    {
        // The search expands the node with the most range left, so the first time a tile is
        // reached it holds its best remaining range; tiles are never revisited or improved
        // afterwards.
        List<PathNode> visited = new List<PathNode>();
        List<PathNode> opened = new List<PathNode>();
        // A null obstacle list is treated as empty, so callers may omit it.
        obstacles = obstacles != null ? obstacles : new List<MapTile>();

        // Add the start node.
        if (range >= 0)
            opened.Add(new PathNode(range, startTile, null));

        // As long there are open nodes, we will continue our search.
        while (opened.Count > 0)
        {
            // Get the node with the greatest remaining range.
            PathNode node = opened[0];
            // Linear scan over the open list; each pick costs O(open), so the whole search grows
            // roughly quadratically with the number of reachable tiles.
            for (int i = 0; i < opened.Count; i++)
                if (opened[i].remainingRange > node.remainingRange)
                    node = opened[i];

            // Remove it from the open list and add it to the closed list.
            opened.Remove(node);
            // The start tile is always visited, so it is part of the result even when it holds a
            // unit.
            visited.Add(node);

            // Grab all neighbours and evaluate for open or visited.
            List<MapTile> neighbours = node.mapTile.GetNeighbours();
            // A tile already in the open list is skipped, so a cheaper route found later does not
            // replace its recorded parent or range.
            foreach (MapTile tile in neighbours)
            {
                // If in opened, don't count it.
                if (opened.Exists(x => x.mapTile == tile))
                    continue;

                // If in visited, don't count it.
                if (visited.Exists(x => x.mapTile == tile))
                    continue;

                // If it's an obstacle, don't count it.
                if (obstacles.Exists(x => x == tile))
                    continue;

                // With no unit every step costs 1, so range is counted in tiles, e.g. range 2
                // reaches tiles up to two steps away.
                float cost = TerrainMoveCost(tile, moveCostUnit);
                // A step is allowed when it uses up exactly the remaining range; e.g. 3 left and
                // cost 3 gives a node with 0 left.
                if (node.remainingRange < cost)
                    continue;

                // Add it to open list if we've gotten this far.
                opened.Add(new PathNode(node.remainingRange - cost, tile, node));
            }
        }
        // Visited nodes keep their parent links, so any of them can be handed to BuildMoveListTo.
        return visited;
    }

    /// <summary>
    /// Calculate the movement cost impact of this tile on a unit given.
    /// </summary>
    /// <param name="tile">The tile to measure on.</param>
    /// <param name="unit">The unit to measure the impact of.</param>
    /// <returns></returns>
    private static float TerrainMoveCost(MapTile tile, Unit unit)
    {
        // Uses Unity's object truth test, so a null or destroyed unit falls back to the uniform
        // cost of 1.
        if (!unit)
            return 1;

        return tile.type.GetCost(unit.GetClass().type);
    }

    /// <summary>
    /// Calculate the set path back to the start which will be the shortest.
    /// You can traverse in reverse from destination to start to find exact path.
    /// If no path is found, the result will be a null PathNode.
    /// </summary>
    /// <param name="start">The starting position.</param>
    /// <param name="destination">The ending position.</param>
    /// <param name="obstacles">The list of obstacles to look around.</param>
    /// <param name="moveCostUnit">The unit to use to calculate movement cost of tiles.</param>
    /// <returns>The path movement path from destination to start.</returns>
    public static PathNode FindPathToDestination(MapTile startTile, MapTile destination, List<MapTile> obstacles = null, Unit moveCostUnit = null)
    {
        // Same search as FindPathsInRange but stops as soon as the destination is taken from the
        // open list.
        List<PathNode> visited = new List<PathNode>();
        List<PathNode> opened = new List<PathNode>();
        obstacles = obstacles != null ? obstacles : new List<MapTile>();

        // Add the start node.
        opened.Add(new PathNode(10000, startTile, null));

        // As long there are open nodes, we will continue our search.
        while (opened.Count > 0)
        {
            // Get the node with the greatest remaining range.
            PathNode node = opened[0];
            for (int i = 0; i < opened.Count; i++)
                if (opened[i].remainingRange > node.remainingRange)
                    node = opened[i];

            // Remove it from the open list and add it to the closed list.
            opened.Remove(node);
            visited.Add(node);
            // The check runs after the node is chosen, so a destination that is itself an obstacle
            // is never added and yields null.
            if (node.mapTile == destination)
                return node;

            // Grab all neighbours and evaluate for open or visited.
            List<MapTile> neighbours = node.mapTile.GetNeighbours();
            foreach (MapTile tile in neighbours)
            {
                // If in opened, don't count it.
                if (opened.Exists(x => x.mapTile == tile))
                    continue;

                // If in visited, don't count it.
                if (visited.Exists(x => x.mapTile == tile))
                    continue;

                // If it's an obstacle, don't count it.
                if (obstacles.Exists(x => x == tile))
                    continue;

                float cost = TerrainMoveCost(tile, moveCostUnit);
                if (node.remainingRange < cost)
                    continue;

                // Add it to open list if we've gotten this far.
                opened.Add(new PathNode(node.remainingRange - cost, tile, node));
            }
        }
        // Reached only when every reachable tile was explored without meeting the destination.
        return null;
    }

    /// <summary>
    /// Gather a list of all possible path nodes for a unit to use to move from its
    /// position. All occupied tiles will be excluded from the results.
    /// </summary>
    /// <param name="unit">The unit to get valid tiles for.</param>
    /// <param name="startPoint">The position ot start at.</param>
    /// <returns>A list of PathNodes describing possible movements.</returns>
    public static List<PathNode> GetMovementPaths(Unit unit, MapTile startPoint = null)
    {
        // Only enemy tiles block, so the unit may pass through allies and the result can include
        // tiles allies stand on.
        List<MapTile> obstacles = EnemyOccupiedTiles(unit);
        // The Move stat is the range budget, spent by terrain cost for this unit's class.
        List<PathNode> validTiles = FindPathsInRange(startPoint ? startPoint : unit.Location, unit.GetStat(StatType.Move), obstacles, unit);
        return validTiles;
    }

    /// <summary>
    /// Gather a list of all possible tiles for a unit to use to move from its
    /// position. All occupied tiles will be excluded from the results.
    /// </summary>
    /// <param name="unit">The unit to get valid tiles for.</param>
    /// <param name="startPoint">The position ot start at.</param>
    /// <returns>A list of MapTiles describing possible movements.</returns>
    public static List<MapTile> GetMovementTiles(Unit unit, MapTile startPoint = null)
    {
        List<PathNode> nodes = GetMovementPaths(unit, startPoint);
        // The start tile is always the first entry.
        List<MapTile> tiles = nodes.ConvertAll<MapTile>(NodeToTile);
        return tiles;
    }

    /// <summary>
    /// Finds a tile path that doesn't hit any undesirable tiles (i.e. reaches destination).
    /// If no path is found, the result is null.
    /// </summary>
    /// <param name="start">The starting position.</param>
    /// <param name="destination">The ending position.</param>
    /// <returns></returns>
    public static PathNode FindClearPathToDestination(MapTile start, MapTile destination)
    {
        // Every unit blocks, including any standing on start or destination; a unit on the
        // destination makes the result null.
        List<MapTile> obstacles = AllOccupiedTiles();
        PathNode path = FindPathToDestination(start, destination, obstacles, null);
        return path;
    }

    /// <summary>
    /// Gather a list of all tiles within search range (for exploring previously unvisited tiles).
    /// </summary>
    /// <param name="startPoint">The start point of the search.</param>
    /// <param name="range">The range to search.</param>
    /// <param name="unitCollision">Whether to obey taken tole collision or not.</param>
    /// <returns></returns>
    public static List<PathNode> GetExplorationRange(MapTile startPoint, int range, bool unitCollision = true)
    {
        // Calculate all enemy-held tiles.
        List<MapTile> obstacles;
        // Without collision the search ignores units and counts only plain steps from the start.
        if (unitCollision)
            obstacles = AllOccupiedTiles();
        else
            obstacles = new List<MapTile>();
        
        // Find all tiles in range.
        List<PathNode> validTiles = FindPathsInRange(startPoint, range, obstacles);
        return validTiles;
    }

    /// <summary>
    /// Gather a list of all tiles within a target range min and max.
    /// </summary>
    /// <param name="startPoint">The start of the range.</param>
    /// <param name="minRange">The minimum range (to ignore).</param>
    /// <param name="maxRange">The maximum range to calculate.</param>
    /// <returns>The list of map tiles in range.</returns>
    public static List<MapTile> GetTargetRange(MapTile startPoint, float minRange, float maxRange)
    {
        // Tiles within minRange - 1 are removed, so minRange 1 keeps the start (range 0 still
        // visits it) only when minRange is 0; e.g. min 2, max 3 leaves tiles 2 or 3 steps away.
        List<MapTile> minTiles = FindPathsInRange(startPoint, minRange - 1).ConvertAll<MapTile>(NodeToTile);
        // No unit is passed, so every tile costs 1 and range is counted in plain steps regardless
        // of terrain.
        List<MapTile> maxTiles = FindPathsInRange(startPoint, maxRange).ConvertAll<MapTile>(NodeToTile);
        // Walks backwards so RemoveAt does not shift entries not yet checked.
        for (int i = maxTiles.Count - 1; i >= 0; i--)
            if (minTiles.Contains(maxTiles[i]))
                maxTiles.RemoveAt(i);

        return maxTiles;
    }

    /// <summary>
    /// Gets a list of tiles that construct the path from the start to destination.
    /// </summary>
    /// <param name="destination">The resulting destination node.</param>
    /// <returns></returns>
    public static List<MapTile> BuildMoveListTo(PathNode destination)
    {
        List<MapTile> path = new List<MapTile>();
        // Follows parent links from the destination, inserting at the front so the list runs start
        // to destination.
        for (PathNode node = destination; node != null; node = node.parent)
            path.Insert(0, node.mapTile);

        return path;
    }

    /// <summary>
    /// Grabs a list of targetable units given a selection of tiles.
    /// </summary>
    /// <param name="tiles">The tiles to search for units on.</param>
    /// <returns></returns>
    public static List<Unit> GetUnitsInTiles(List<MapTile> tiles)
    {
        List<Unit> units = new List<Unit>();
        foreach (var tile in tiles)
        {
            // Empty tiles are skipped, so the result may be shorter than the tile list.
            Unit target = tile.GetUnit(null);
            if (target)
                units.Add(target);
        }
        return units;
    }

    /// <summary>
    /// Gather a list of units that are within a given unit action's targeting range.
    /// </summary>
    /// <param name="startPoint">The start position of the targeting.</param>
    /// <param name="minRange">The minimum range of the targeting.</param>
    /// <param name="maxRange">The maximum range of the targeting.</param>
    /// <returns>The list of units within targeting.</returns>
    public static List<Unit> GetUnitsInRange(MapTile startPoint, float minRange, float maxRange)
    {
        List<MapTile> tiles = GetTargetRange(startPoint, minRange, maxRange);
        return GetUnitsInTiles(tiles);
    }

    /// <summary>
    /// Figure out what targets can be selected given an action definition
    /// and target combatant.
    /// </summary>
    /// <param name="unit">The unit 'casting' the action.</param>
    /// <param name="target">The target of the action.</param>
    /// <param name="action">The action to use to get the targets of.</param>
    /// <returns></returns>
    public static List<Unit> GetValidTargetsForAttack(Unit unit, Unit target, UnitAction action)
    {
        List<Unit> targets = new List<Unit>();
        // Non-spell actions keep an area of 0, so only the unit on the target's own tile can
        // match.
        int aoe = 0;
        SpellAction spellAction = action as SpellAction;

        // Different filtering for non-spell actions
        if (spellAction == null)
        {
            // Both branches read target.Location, so target must be non-null.
            if (action.hostile)
                targets = GetUnitsInRange(target.Location, 0, aoe).FindAll(x => x.team != unit.team);
            else
                targets = GetUnitsInRange(target.Location, 0, aoe).FindAll(x => x.team == unit.team);
        }

        // Filter by target filter (spell actions only)
        else
        {
            // The area is centred on the target tile and counted in plain steps from it.
            aoe = spellAction.aoeSize;
            // A filter value not listed here leaves the result empty.
            if (spellAction.targetFilter == UnitAction.TargetFilter.All)
                targets = GetUnitsInRange(target.Location, 0, aoe);

            else if (spellAction.targetFilter == UnitAction.TargetFilter.Enemies)
                targets = GetUnitsInRange(target.Location, 0, aoe).FindAll(x => x.team != unit.team);

            else if (spellAction.targetFilter == UnitAction.TargetFilter.Allies)
                targets = GetUnitsInRange(target.Location, 0, aoe).FindAll(x => x.team == unit.team);
        }

        return targets;
    }

    /// <summary>
    /// Gathers a list of obstacles using all tiles currently held by a unit.
    /// </summary>
    /// <returns></returns>
    public static List<MapTile> AllOccupiedTiles()
    {
        // Units on no tile add a null entry, which matches no real tile.
        return Singleton<UnitManager>.Instance.GetUnits().ConvertAll<MapTile>(UnitToLocation);
    }

    /// <summary>
    /// Gathers a list of obstacles using all tiles currently held by enemy positioned unit.
    /// </summary>
    /// <returns></returns>
    public static List<MapTile> EnemyOccupiedTiles(Unit unit)
    {
        // Allies are left out, so they never block movement.
        return Singleton<UnitManager>.Instance.GetUnits().FindAll(x => x.team != unit.team).ConvertAll<MapTile>(UnitToLocation);
    }

    private static MapTile NodeToTile(PathNode p)
    {
        return p.mapTile;
    }

    private static MapTile UnitToLocation(Unit u)
    {
        return u.Location;
    }
}
