/*
 * Plain data holder that pairs a destination tile, an action, a target unit and a score with
 * several flags and a bark type.
 */
using UnityEngine;

public class PossibleMove
{
	public MapTile Destination;
	public UnitAction DesiredAction;
	public Unit Target;
	public float Score;
	public bool lowHpTarget = false;
	public bool potentialKillshot = false;
	public bool legendaryInsanity = false;
	public BarkActionType desiredBark = BarkActionType.None;
}
