using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named group of spells, shown as one button of the magic menu.
/// </summary>
[System.Serializable]
public class SpellCollection
{
    /// <summary>
    /// Localization key of the collection's name.
    /// </summary>
    public string collectionName = string.Empty;
    public Sprite icon;
    public List<SpellListEntry> spells = new List<SpellListEntry>();
}
