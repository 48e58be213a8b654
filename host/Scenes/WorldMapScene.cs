// Scene builder for WorldMap.
using UnityEngine;

public static partial class Scenes
{
	public static void WorldMap()
	{
	}
}
