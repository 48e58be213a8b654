// The host's scene builders: what each scene file would hold (objects, names, tags, components,
// inspector values and the animator data of their controllers). No art: sprites and clips stay empty.
using System;
using System.Reflection;
using Cinemachine;
using StandIn;
using UnityEngine;

public static partial class Scenes
{
	public static void RegisterAll()
	{
		Engine.RegisterScene("TitleScreen", TitleScreen);
		Engine.RegisterScene("VolumeControl", VolumeControl);
		Engine.RegisterScene("GameOver", GameOver);
		Engine.RegisterScene("Interface", Interface);
		Engine.RegisterScene("WorldMap", WorldMap);
		Engine.RegisterScene("VillageMap", VillageMap);
	}

	/// <summary>A new object, under a parent if one is given.</summary>
	public static GameObject Make(string name, GameObject parent = null, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (parent) go.transform.SetParent(parent.transform);
		if (tag != null) go.tag = tag;
		return go;
	}

	/// <summary>Sets a serialized field, private ones too, as the inspector does.</summary>
	public static void Set(object target, string field, object value)
	{
		Type type = target.GetType();
		FieldInfo info = null;
		for (; info == null && type != null; type = type.BaseType)
			info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		info.SetValue(target, value);
	}

	/// <summary>An animator whose controller holds the given states, transitions and events.</summary>
	public static Animator Animate(GameObject go, RuntimeAnimatorController controller = null)
	{
		Animator animator = go.AddComponent<Animator>();
		if (controller != null) animator.runtimeAnimatorController = controller;
		return animator;
	}

	/// <summary>
	/// The managers of a map scene, the battle's and the village's: localization and progress only
	/// where none was kept from an earlier scene, then time, interface, units, map and camera.
	/// </summary>
	public static void MapSceneManagers()
	{
		if (!UnityEngine.Object.FindObjectOfType<LocalizationManager>())
		{
			LocalizationManager localization = Make("LocalizationManager").AddComponent<LocalizationManager>();
			localization.LanguageFile = TitleScreenScript.Languages[PlayerPrefs.GetInt("LastLanguagePicked")];
			localization.DebugKey = DebugKey;
		}
		if (!UnityEngine.Object.FindObjectOfType<ProgressManager>())
			Make("ProgressManager").AddComponent<ProgressManager>();
		Make("TimeManipulationManager").AddComponent<TimeManipulationManager>();
		Make("UserInterfaceManager").AddComponent<UserInterfaceManager>();
		Make("UnitManager").AddComponent<UnitManager>();
		Make("MapManager").AddComponent<MapManager>();
		CinemachineVirtualCamera camera = Make("VirtualTrackingCamera").AddComponent<CinemachineVirtualCamera>();
		Make("CameraManager").AddComponent<CameraManager>().virtualTrackingCamera = camera;
	}

	/// <summary>
	/// A map's grid of tiles tagged Terrain, one unit apart, [0,0] at the bottom left (world z is y).
	/// </summary>
	public static MapTile[,] TileGrid(int width, int height, Func<int, int, TerrainType> terrainAt)
	{
		GameObject map = Make("Map");
		MapTile[,] tiles = new MapTile[width, height];
		for (int x = 0; x < width; x++)
			for (int y = 0; y < height; y++)
			{
				GameObject go = Make("Tile " + x + "," + y, map, "Terrain");
				go.transform.position = new Vector3(x, 0f, y);
				tiles[x, y] = go.AddComponent<MapTile>();
				tiles[x, y].type = terrainAt(x, y);
			}
		return tiles;
	}

	/// <summary>
	/// A unit's animator: its walk states follow the Face* triggers, Front facing down the map.
	/// </summary>
	public static Animator WalkingAnimator(GameObject go)
	{
		return Animate(go, new RuntimeAnimatorController()
			.AddState("Base_Walk_Front").AddTransition("FaceDown", "Base_Walk_Front")
			.AddState("Base_Walk_Back").AddTransition("FaceUp", "Base_Walk_Back")
			.AddState("Base_Walk_Left").AddTransition("FaceLeft", "Base_Walk_Left")
			.AddState("Base_Walk_Right").AddTransition("FaceRight", "Base_Walk_Right"));
	}
}
