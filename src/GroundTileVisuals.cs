using System.Collections.Generic;
using UnityEngine;

public class GroundTileVisuals : MonoBehaviour
{
    public Sprite DefaultGroundTile;
    public List<Sprite> GroundTiles; //The tiles themselves
    public List<TerrainType> MatchType; //The terrain that dictates which ground tile to display

    /// <summary>
    /// Searches for the ground tile matching the given unit's position
    /// </summary>
    /// <param name="LookUpUnit">Any unit, its location is used</param>
    /// <returns></returns>
    public Sprite FindUnitGroundTile(Unit LookUpUnit)
    {
        Sprite MyTile = DefaultGroundTile;
        // Matched by terrain asset name; GroundTiles must be ordered in step with MatchType.
        int Found = MatchType.FindIndex(x => x.name == LookUpUnit.Location.type.name);
        if (Found >= 0)
        {
            // Falls back to the default tile when the unit's terrain has no entry.
            MyTile = GroundTiles[Found];
        }
        return MyTile;
    }
}
