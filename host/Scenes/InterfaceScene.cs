// Scene builder for Interface.
using UnityEngine;

public static partial class Scenes
{
	public static void Interface()
	{
	}
}
