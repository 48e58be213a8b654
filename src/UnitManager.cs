using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the units taking part in the scene. Units add themselves when they wake up, and leave
/// when they die or are removed by a cutscene.
/// </summary>
public class UnitManager : Singleton<UnitManager>
{
    private List<Unit> units = new List<Unit>();

    protected UnitManager() {}

    /// <summary>
    /// Picks up units that woke up before this manager, so the order of waking does not matter.
    /// </summary>
    private void Awake()
    {
        foreach (Unit unit in FindObjectsOfType<Unit>())
        {
            AddUnit(unit);
        }
    }

    /// <summary>
    /// Adds a unit once; a second call for the same unit does nothing.
    /// </summary>
    public void AddUnit(Unit unit)
    {
        if (unit && !units.Contains(unit))
        {
            units.Add(unit);
        }
    }

    /// <summary>
    /// Takes the unit out of play. Its GameObject stays as it is.
    /// </summary>
    public void RemoveUnit(Unit unit)
    {
        units.Remove(unit);
    }

    /// <summary>
    /// The units still in play, in the order they were added. Destroyed units are dropped first.
    /// </summary>
    public List<Unit> GetUnits()
    {
        units.RemoveAll(x => x == null);
        return units;
    }

    /// <summary>
    /// Finds a unit in play by its GameObject name, or null if there is none.
    /// </summary>
    public Unit GetUnitByName(string goName)
    {
        return GetUnits().Find(x => x.name == goName);
    }
}
