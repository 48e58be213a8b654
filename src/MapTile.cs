using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A node is a place that a unit can be, they have neighbors and movement costs.
/// </summary>
[SelectionBase]
public class MapTile : MonoBehaviour
{
    public TerrainType type;

    public int x;
    public int y;

    /// <summary>
    /// Returns the node above this one.
    /// </summary>
    public MapTile Up
    {
        get
        {
            return GetMapNodeOffset(0, 1);
        }
    }

    /// <summary>
    /// Return the node below this one.
    /// </summary>
    public MapTile Down
    {
        get
        {
            return GetMapNodeOffset(0, -1);
        }
    }

    /// <summary>
    /// Returns the node left of this one.
    /// </summary>
    public MapTile Left
    {
        get
        {
            return GetMapNodeOffset(-1, 0);
        }
    }

    /// <summary>
    /// Returns the node right of this one.
    /// </summary>
    public MapTile Right
    {
        get
        {
            return GetMapNodeOffset(1, 0);
        }
    }

    public MapTile GetMapNodeOffset(int x, int y)
    {
        // Offsets are added to this tile's grid position; the result is null at edges and holes.
        return MapManager.Instance[this.x + x, this.y + y];
    }

    /// <summary>
    /// Only existing tiles are returned, in the order up, down, left, right, so an edge tile
    /// returns fewer than four.
    /// </summary>
    public List<MapTile> GetNeighbours()
    {
        List<MapTile> tiles = new List<MapTile>();

        if (Up != null)
        {
            tiles.Add(Up);
        }

        if (Down != null)
        {
            tiles.Add(Down);
        }

        if (Left != null)
        {
            tiles.Add(Left);
        }

        if (Right != null)
        {
            tiles.Add(Right);
        }

        return tiles;
    }

    public bool IsOccupied()
    {
        // Checks every unit's Location component, so the cost grows with the number of units.
        IReadOnlyCollection<Unit> units = UnitManager.Instance.GetUnits();
        foreach (var unit in units)
        {
            Location loc = unit.GetComponent<Location>();
            if (loc && loc.location == this)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first unit on this tile apart from unitToIgnore, or null if none remain.
    /// </summary>
    public Unit GetUnit(Unit unitToIgnore = null)
    {
        IReadOnlyCollection<Unit> units = UnitManager.Instance.GetUnits();
        foreach (var unit in units)
        {
            Location loc = unit.GetComponent<Location>();
            if (unit != unitToIgnore && loc && loc.location == this)
            {
                return unit;
            }
        }

        return null;
    }
    
    private void OnDrawGizmos()
    {
        // Debug color
        if (!type) return;

        Gizmos.color = type.debugColor;
        Gizmos.DrawWireSphere(transform.position, 0.1f);
    }
}
