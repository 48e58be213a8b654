/*
 * Drives the village scene through its input and checks where units end up, what the speech boxes
 * say and the state of components. Most tests load the map with Arrive, leave the intro with
 * SkipIntro, then press buttons and hold sticks. They read results through helpers that use
 * UnitManager.Instance and MapManager.Instance, so a scene must be loaded first. Two tests build a
 * few objects with Engine.Build and drive a ScriptedEvent or TriggerCutscene volumes directly. The
 * last test loads a registered Battle scene, saves its progress, then arrives in the village to
 * see it restored.
 */
using System.Collections.Generic;
using ScriptedEvents;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class VillageTests : EngineTest
{
	/// <summary>Loads the village as the victory does, and runs its first frames.</summary>
	static void Arrive()
	{
		Scenes.RegisterAll();
		SceneManager.LoadScene("VillageMap");
		// Two frames pass so each test starts after the scene's first updates have run.
		Frames(2);
	}

	/// <summary>
	/// Two Cancel presses 0.2 s apart, as a player skips the intro; the fade-in running then
	/// still ends before control comes back.
	/// </summary>
	static void SkipIntro()
	{
		Seconds(1f);
		Press("Cancel");
		Seconds(0.2f);
		Press("Cancel");
		Seconds(1.5f);
	}

	static void Press(string button) { Press(button, 0); }

	/// <summary>
	/// In these tests each Stick call moves Amreen one tile, or only turns her if the tile ahead is
	/// blocked.
	/// </summary>
	static void Stick(string axis, float value) { Stick(axis, value, 0.4f); }

	static Unit Villager(string name) { return UnitManager.Instance.GetUnitByName(name); }

	static MapTile At(int x, int y) { return MapManager.Instance[x, y]; }

	static (int, int) Where(string name) { MapTile tile = Villager(name).Location; return (tile.x, tile.y); }

	static void Place(string name, int x, int y) { Villager(name).GetComponent<Location>().SetLocation(At(x, y)); }

	/// <summary>
	/// The side name is prefixed to "SpeechText", so "Hero" reads the text of HeroSpeechText.
	/// </summary>
	static string Said(string side) { return GameObject.Find(side + "SpeechText").GetComponent<Text>().text; }

	[Fact]
	public void TheIntroPlaysOnArrivalTwoCancelsSkipItAndTheArrowsWalkAmreen()
	{
		Arrive();
		Seconds(9f);
		Assert.Equal("Village intro line 1 (Amreen)", Said("Hero"));
		// Input during the intro does nothing, so Amreen stays on her arrival tile (38, 8).
		Stick("Vertical", 1f);
		Assert.Equal((38, 8), Where("Amreen"));

		SkipIntro();
		Assert.Equal((7, 18), Where("Surion"));
		Assert.Equal((33, 16), Where("Varun"));
		// After the skip, Vertical +1 raises y and Horizontal -1 lowers x, taking her from (38, 8)
		// to (37, 9).
		Stick("Vertical", 1f);
		Stick("Horizontal", -1f);
		Assert.Equal((37, 9), Where("Amreen"));
		// The camera tracker sits exactly on Amreen's position, not merely near it.
		Assert.Equal(Villager("Amreen").transform.position, GameObject.Find("CameraTracker").transform.position);
		NoExceptions();
	}

	[Fact]
	public void ArrowsTurnAmreenInPlaceTowardsImpassableTerrainAndUnits()
	{
		Arrive();
		SkipIntro();
		Place("Amreen", 26, 10);
		Place("Paimon", 25, 10);
		// Up from (26, 10) is blocked by terrain, and left is blocked by Paimon at (25, 10), so
		// neither press moves her.
		Stick("Vertical", 1f);
		Stick("Horizontal", -1f);
		Assert.Equal((26, 10), Where("Amreen"));
		// Turning still happens, and the walk-left animation shows she now faces Paimon.
		Assert.True(Villager("Amreen").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base_Walk_Left"));
		Stick("Horizontal", 1f);
		Assert.Equal((27, 10), Where("Amreen"));
	}

	[Fact]
	public void SubmitFacingAVillagerPlaysTheirTalk()
	{
		Arrive();
		SkipIntro();
		Place("Amreen", 7, 16);
		Press("Submit");
		Seconds(1f);
		// Surion stands at (7, 18), two tiles north, so Submit from (7, 16) starts no talk.
		Assert.Equal(string.Empty, Said("Hero"));

		Stick("Vertical", 1f);
		// The first press walks to (7, 17). The second only turns her toward Surion's occupied
		// tile.
		Stick("Vertical", 1f);
		Press("Submit");
		Seconds(4.5f);
		Assert.Equal("Surion talk line 1 (Amreen)", Said("Hero"));
		Assert.Equal((7, 17), Where("Amreen"));
	}

	/// <summary>A cutscene step that records whether it was played or skipped.</summary>
	class Step : CutsceneEvent
	{
		/// <summary>
		/// Stays null until the cutscene either plays or skips this step.
		/// </summary>
		public string how;
		public override void Execute() { how = "played"; }
		public override void Skip() { how = "skipped"; }
	}

	[Fact]
	public void WalkingMoreThanTheLeashAwayCutsATalkShort()
	{
		Engine.Build(() => new GameObject("UserInterfaceManager").AddComponent<UserInterfaceManager>());
		Transform villager = new GameObject("Villager").transform;
		Unit player = new GameObject("Player").AddComponent<Unit>();
		ScriptedEvent talk = new ScriptedEvent("Talk", player, villager, 6f);
		Step rest = new Step();
		talk.Add(new WaitEvent(0.2f));
		talk.Add(rest);
		// The first Tick starts the 0.2 s wait.
		talk.Tick();

		player.transform.position = new Vector3(6f, 0f, 0f);
		talk.Tick();
		// Exactly 6 units from the villager is still inside the 6f leash.
		Assert.DoesNotContain("Debug.Log: Skipping Event 'Talk' due to distance.", Log);
		player.transform.position = new Vector3(6f, 0f, 0.5f);
		talk.Tick();
		// At (6, 0, 0.5) the distance is just over 6, so the talk is cut short.
		Assert.Contains("Debug.Log: Skipping Event 'Talk' due to distance.", Log);
		Seconds(0.3f);
		// Once the wait has ended, this Tick skips the remaining step instead of playing it.
		talk.Tick();
		Assert.Equal("skipped", rest.how);
		Assert.False(talk.IsActive());
	}

	[Fact]
	public void WalkingIntoAStoryTriggerOrSubmittingInsideOnePlaysItsEvent()
	{
		Arrive();
		SkipIntro();
		Place("Amreen", 26, 8);
		Stick("Vertical", 1f);
		Seconds(4.5f);
		Assert.Equal("Paimon talk line 1 (Amreen)", Said("Hero"));
		Press("Submit");
		Seconds(5f);
		Assert.Equal("Paimon talk line 2 (Amreen)", Said("Hero"));
		Assert.Equal((26, 8), Where("Amreen"));
		Press("Submit");
		Seconds(0.5f);

		Stick("Vertical", 1f);
		Stick("Vertical", 1f);
		Press("Submit");
		Seconds(4.5f);
		Assert.Equal("Paimon talk line 3 (Paimon)", Said("Ally"));
		NoExceptions();
	}

	[Fact]
	public void AStoryTriggerPlaysOnceUnlessToldOtherwiseAndOnlyForThePlayer()
	{
		List<string> played = new List<string>();
		Unit player = null, villager = null;
		Engine.Build(() =>
		{
			new GameObject("TriggerManager").AddComponent<TriggerManager>();
			// The volumes sit at x 0, 3 and 6. Only Again may fire more than once.
			foreach (var (name, x, click, once) in new[] { ("WalkIn", 0f, false, true), ("Click", 3f, true, true), ("Again", 6f, true, false) })
			{
				TriggerCutscene trigger = Scenes.VillageVolume(name, x, 0f).AddComponent<TriggerCutscene>();
				trigger.cutsceneName = name;
				trigger.RequireClick = click;
				trigger.onlyTriggerOnce = once;
			}
			MapTile[,] tiles = Scenes.TileGrid(11, 1, (x, y) => Scenes.TerrainAsset("Grass", 0f, 1f));
			UnitClass villagers = Scenes.ClassAsset("Villager", UnitType.Infantry, null, null);
			player = Scenes.VillageUnit("Player", tiles[10, 0], villagers, 10f);
			player.IsPlayerControlled = true;
			villager = Scenes.VillageUnit("Villager", tiles[10, 0], villagers, 10f);
		});
		// Subscribed after the build so that only names fired by the moves below are recorded.
		TriggerManager.Instance.OnStartCutsceneIntent += played.Add;

		foreach (float x in new[] { 0f, 10f, 0f })
		{
			// The villager enters WalkIn each time without firing it. The player's second entry at
			// 0 fires nothing because WalkIn plays once.
			villager.transform.position = new Vector3(x, 0f, 0f);
			player.transform.position = new Vector3(x, 0f, 0f);
			Frames(1);
		}
		foreach (float x in new[] { 3f, 6f })
		{
			player.transform.position = new Vector3(x, 0f, 0f);
			Frames(1);
			Press("Submit");
			// Two presses at x 3 fire Click once. The same two presses at x 6 fire Again twice.
			Press("Submit");
		}
		player.transform.position = new Vector3(10f, 0f, 0f);
		Frames(1);
		// x 10 is outside every volume, so this press adds nothing.
		Press("Submit");

		Assert.Equal(new[] { "WalkIn", "Click", "Again", "Again" }, played);
	}

	[Fact]
	public void TheDoorOpensOnAMutedSoundTheRoofHidesInsideAndTheCropsBendUnderfoot()
	{
		Arrive();
		SkipIntro();
		VolumeControlScript.Instance.MuteSound(true);
		VolumeControlScript.Instance.SetVoiceVolume(0.2f);
		GameObject roof = GameObject.Find("HomeRoof");
		Place("Amreen", 35, 6);
		Stick("Vertical", -1f);
		Stick("Vertical", -1f);
		Assert.Null(GameObject.Find("HomeDoor"));
		AudioSource door = GameObject.Find("Generic_Door").GetComponent<AudioSource>();
		// With sound muted, the door sound still plays but at volume 0.
		Assert.Equal((true, 0f), (door.isPlaying, door.volume));
		Assert.Equal(0.1f, GameObject.Find("HeroPortraitBackground").GetComponent<AudioSource>().volume, 3);
		Assert.True(roof.activeSelf);
		Stick("Vertical", -1f);
		// The third step down takes her inside, where the roof is hidden. Two steps back up show
		// it again.
		Assert.False(roof.activeSelf);
		Stick("Vertical", 1f);
		Stick("Vertical", 1f);
		Assert.True(roof.activeSelf);

		Animator corn = GameObject.Find("Corn").GetComponent<Animator>();
		Place("Amreen", 12, 2);
		var bent = new List<bool>();
		for (int i = 0; i < 3; i++)
		{
			Stick("Vertical", 1f);
			bent.Add(corn.GetBool("SteppingOver"));
		}
		// The flag is set after the first and third steps from (12, 2), and cleared after the
		// second.
		Assert.Equal(new[] { true, false, true }, bent);
		NoExceptions();
	}

	[Fact]
	public void LeelaRoamsNearHerPostAndStandsStillWhileTalking()
	{
		// A fixed seed makes Leela's wandering repeat on every run.
		Random.State = new System.Random(7);
		Arrive();
		SkipIntro();
		var visited = new HashSet<(int, int)>();
		for (int i = 0; i < 20; i++)
		{
			Seconds(1f);
			(int x, int y) = Where("Leela");
			// She stays within a Manhattan distance of 5 from (18, 21).
			Assert.True(Mathf.Abs(x - 18) + Mathf.Abs(y - 21) <= 5);
			visited.Add((x, y));
		}
		Assert.True(visited.Count > 2);

		// Waiting until she stops keeps her tile fixed while Amreen is placed below it.
		while (Villager("Leela").GetComponent<Location>().IsMoving())
			Frames(1);
		MapTile leela = Villager("Leela").Location;
		Place("Amreen", leela.x, leela.y - 1);
		Stick("Vertical", 1f);
		Press("Submit");
		Seconds(8f);
		// Eight seconds of talk leave her on the same tile, with her wandering paused.
		Assert.Equal((leela.x, leela.y), Where("Leela"));
		Assert.True(Villager("Leela").GetComponent<WanderingNpc>().paused);
	}

	[Fact]
	public void TheBattlesProgressIsRestoredOnArrival()
	{
		Engine.RegisterScene("Battle", () =>
		{
			new GameObject("UnitManager").AddComponent<UnitManager>();
			new GameObject("ProgressManager").AddComponent<ProgressManager>();
			Unit amreen = new GameObject("Amreen").AddComponent<Unit>();
			amreen.level = 3;
			amreen.bonusStats.Add(new StatModifier { type = StatType.HP, value = 4f });
		});
		SceneManager.LoadScene("Battle");
		Frames(1);
		Villager("Amreen").GiveExperience(40);
		// The saved state holds level 3, the HP bonus and 40 experience. Arrive then loads the
		// village over this scene.
		ProgressManager.Instance.SaveState();

		Arrive();
		Unit amreen = Villager("Amreen");
		Assert.Equal((3, 40), (amreen.level, amreen.GetExperience()));
		Assert.Equal(20f, amreen.CurrentHP);
		// Progress has been restored exactly once by arrival.
		Assert.Equal(1, ProgressManager.Instance.GetRestoreCount());
	}
}
