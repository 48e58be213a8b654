/*
 * A defend action asset, creatable from the asset menu, adding nothing to the base action.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Defend Action", menuName = "Game Assets/Actions/Defend Action", order = 1)]
public class DefendAction : UnitAction
{
}
