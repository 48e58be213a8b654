/*
 * A relic equipment asset, creatable from the asset menu, adding no members.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Equipment", menuName = "Game Assets/Equipment/Relic", order = 1)]
public class Relic : Equipment
{
}
