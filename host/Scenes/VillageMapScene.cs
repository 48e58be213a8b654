// Scene builder for VillageMap.
using UnityEngine;

public static partial class Scenes
{
	public static void VillageMap()
	{
	}
}
