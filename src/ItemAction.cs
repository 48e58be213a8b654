/*
 * An action asset for using an item, holding the spell cast on use and the item used, which the
 * inspector hides.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Item Action", menuName = "Game Assets/Actions/Item Action", order = 1)]
public class ItemAction : UnitAction
{
    [Header("Item-Specific Information")]
    public SpellAction spellOnUse;
    [HideInInspector] public Item itemUsed;
}
