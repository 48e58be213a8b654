/*
 * Checks which unit window UnitWindow.Show displays for a unit of each team, with and without its
 * extra arguments. It loads a scene that has only the localization and interface managers. Shown
 * reports the result as the comma-joined names of the windows whose Animator is visible, in child
 * order.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class InterfaceTests : EngineTest
{
	/// <summary>The names of the unit windows now shown.</summary>
	static string Shown()
	{
		List<string> names = new List<string>();
		foreach (UnitWindow window in UserInterfaceManager.Instance.canvas.GetComponentsInChildren<UnitWindow>())
			if (window.GetComponent<Animator>().GetBool("IsVisible")) names.Add(window.name);
		return string.Join(",", names);
	}

	[Fact]
	public void AUnitIsShownInItsSidesWindow()
	{
		Scenes.RegisterAll();
		// The Battle scene built here holds only the two managers that the windows need.
		Engine.RegisterScene("Battle", () =>
		{
			Scenes.Make("LocalizationManager").AddComponent<LocalizationManager>().LanguageFile = "localizedText_en";
			Scenes.Make("UserInterfaceManager").AddComponent<UserInterfaceManager>();
		});
		SceneManager.LoadScene("Battle");
		Frames(2);
		MapTile tile = Scenes.TileGrid(1, 1, (x, y) => Scenes.TerrainAsset("Field", 0f, 1f))[0, 0];
		UnitClass soldier = Scenes.ClassAsset("Soldier", UnitType.Infantry, null, null);
		Unit hero = Scenes.BattleUnit("Hero", 0, tile, soldier, null, 10f), foe = Scenes.BattleUnit("Foe", 1, tile, soldier, null, 10f), other = Scenes.BattleUnit("Other", 2, tile, soldier, null, 10f);

		// A team-0 unit with no extra arguments shows only HeroWindow.
		UnitWindow.Show(hero);
		Assert.Equal("HeroWindow", Shown());
		// With both extra flags true, the same unit shows AllyWindow instead, and a team-1 unit
		// shows EnemyWindow.
		UnitWindow.Show(hero, true, true);
		Assert.Equal("AllyWindow", Shown());
		UnitWindow.Show(foe, true, true);
		Assert.Equal("EnemyWindow", Shown());
		// A team-2 unit also shows EnemyWindow.
		UnitWindow.Show(other);
		Assert.Equal("EnemyWindow", Shown());
		// A false second argument adds HeroWindow while leaving the EnemyWindow already up.
		UnitWindow.Show(hero, false);
		Assert.Equal("HeroWindow,EnemyWindow", Shown());
	}
}
