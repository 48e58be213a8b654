using UnityEngine;

/// <summary>
/// Equipment that can also be used from the item menu, as long as it has a use action.
/// </summary>
[CreateAssetMenu(fileName = "Equipment", menuName = "Game Assets/Equipment/Weapon", order = 1)]
public class Weapon : Equipment
{
    /// <summary>
    /// Shown first on the item menu; without one the weapon's button is disabled. It is never
    /// used up.
    /// </summary>
    public ItemAction useAction;
}
