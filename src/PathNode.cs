using UnityEngine;

/// <summary>
/// Associates a ai node with pathfnding data and functionality.
/// </summary>
public class PathNode
{
    // Pathfinding data
    public float remainingRange;

    public MapTile mapTile;

    public PathNode parent;

    /// <summary>
    /// remainingRange is the movement left on reaching this tile; parent links back along the path.
    /// </summary>
    public PathNode(float range, MapTile tile, PathNode parent = null)
    {
        remainingRange = range;
        mapTile = tile;
        this.parent = parent;
    }
    
    /// <summary>
    /// Lets a PathNode be passed wherever a MapTile is expected; a null node throws.
    /// </summary>
    public static implicit operator MapTile(PathNode p)
    {
        return p.mapTile;
    }
}
