/*
 * Defines a consumable item asset, creatable from the asset menu, holding a display name, icon,
 * the action it performs and a consumable flag.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New Consumable", menuName = "Game Assets/Consumable", order = 1)]
public class Consumable : Item
{
    #region
    public string displayName;
    public Sprite icon;
    public ItemAction item;
    public bool consumable = true;

    public Consumable()
    {
    }
    #endregion
}
