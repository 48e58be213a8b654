/*
 * Holds per-terrain data as an asset: a land effect fraction and a list of movement costs per unit
 * type, which GetCost looks up.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Define what movements and effects terrain tiles have on gameplay
/// </summary>
[CreateAssetMenu(fileName = "New Terrain Type", menuName = "Game Assets/Terrain Type", order = 1)]
public class TerrainType : ScriptableObject
{
    /// <summary>
    /// This serves both as the top of the cost slider and as the cost returned when a unit type has
    /// no entry.
    /// </summary>
    private const float MAX_COST = 255.0f;

    [Header("Basic Information")]
    public string DisplayName;

    [Tooltip("Bonus damage reduction for being on tile, 0.0 = none")]
    [Range(0.0f, 1.0f)]
    public float landEffect;

    [Header("Costs")]
    [Tooltip("Movement Costs for entering various tile types.")]
    public List<MovementCost> movementCost;

    [Serializable]
    public class MovementCost
    {
        public UnitType unit;

        [Range(0.0f, MAX_COST)]
        public float cost = 1;
    }

    public float GetCost(UnitType ut)
    {
        // Find returns the first entry for the unit type, so any later duplicate entries are
        // ignored.
        MovementCost m = movementCost.Find((MovementCost mc) =>
        {
            return mc.unit == ut;
        });

        // A missing entry is logged as an error and returns MAX_COST instead of failing.
        if (m == null) // It didn't contain one.
        {
            Debug.LogError(String.Format("{0} does not contain a movement cost for {1}.", name, ut.ToString()));
            return MAX_COST; // You can't move thru this.
        }
        return m.cost;
    }

    [Header("Debug Information")]
    public Color debugColor = Color.green;
}
