using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Timeline;

public class CombatScapeVisuals : MonoBehaviour
{
    public Sprite DefaultCombatScape;
    public List<Sprite> CombatScapes; //The combatscapes for each given terrain
    public List<TerrainType> MatchType; //The terrain that dictates which ground tile to display

    public Sprite FindCombatScape(Unit LookUpUnit)
    {
        return FindCombatScape(LookUpUnit.Location.type);
    }

    public Sprite FindCombatScape(TerrainType LookUpTerrain)
    {
        Sprite MyCombatScape = DefaultCombatScape;
        // Terrain types are matched by asset name, not by reference, so two assets with the same
        // name match the same entry.
        int Found = MatchType.FindIndex(x => x.name == LookUpTerrain.name);
        if (Found >= 0)
        {
            // CombatScapes must be ordered in step with MatchType; the index found in one is used
            // in the other.
            MyCombatScape = CombatScapes[Found];
        }
        return MyCombatScape;
    }
}
