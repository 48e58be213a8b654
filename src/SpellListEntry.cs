using UnityEngine;

/// <summary>
/// A spell in a collection, with the level at which the unit learns it.
/// </summary>
[System.Serializable]
public class SpellListEntry
{
    public SpellAction spell;
    [Tooltip("The spell is available from this level on.")] public int level = 1;
}
