/*
 * Checks the title screen, the localization manager, the volume menu and the game-over menu by
 * loading their scenes and pressing buttons or invoking click handlers. Saved choices go to a
 * per-test prefs file. After Engine.Reset, a second Start reads that file back, so restored values
 * can be compared and the file deleted.
 */
using System.IO;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TitleTests : EngineTest
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own temporary prefs file.
	/// </summary>
	readonly string prefs = Path.Combine(Path.GetTempPath(), "title-tests-" + System.Guid.NewGuid() + ".prefs");

	void Start(string scene)
	{
		// Points the engine at that file before loading, so a second Start after Engine.Reset
		// reads what the first run saved.
		Engine.PrefsPath = prefs;
		Scenes.RegisterAll();
		SceneManager.LoadScene(scene);
		Frames(2);
	}

	/// <summary>
	/// Hides the base helpers with longer settles: 10 frames after a press and 0.34 s after a stick
	/// push.
	/// </summary>
	static void Press(string button) { Press(button, 10); }

	static void Stick(string axis, float value) { Stick(axis, value, 0.34f); }

	[Fact]
	public void ChoicesAreMadeWithTheSpinnersSavedAndTheBattleLoads()
	{
		Start("TitleScreen");
		TitleScreenScript title = Object.FindObjectOfType<TitleScreenScript>();
		Assert.Equal("Press Submit", Text("Label"));

		Press("Submit");
		// Pushing down on the language step selects index 1, and the labels switch to that
		// language at once.
		Stick("Vertical", -1f);
		Assert.Equal(1, title.SelectedLanguage);
		Assert.Equal("言語を選んでください", Text("Label"));
		Assert.Equal("日本語", Text("LanguageSelected"));

		Press("Submit");
		// Pushing left on the difficulty step moves to index 3. Cancel then returns to the
		// language step.
		Stick("Horizontal", -1f);
		Assert.Equal(3, title.SelectedDifficulty);
		Assert.Equal("とてもむずかしい", Text("DifficultySelected"));
		Press("Cancel");
		Assert.Equal("言語を選んでください", Text("Label"));
		Press("Submit");
		Press("Submit");
		Stick("Vertical", 1f);
		Press("Submit");
		Press("Submit");
		Press("Submit");
		// After the last Submit the label is empty and the chosen language is loaded. WorldMap
		// loads within 3.2 s.
		Assert.Equal(string.Empty, Text("Label"));
		Assert.Equal("地形効果", LocalizationManager.instance.GetLocalizedValue("LandEffect_Field"));

		Seconds(3.2f);
		Assert.Contains("Scene loaded: WorldMap", Log);

		Engine.Reset();
		Start("TitleScreen");
		title = Object.FindObjectOfType<TitleScreenScript>();
		// After the restart, language, difficulty and text speed come back from the prefs file as
		// 1, 3 and 3.
		Assert.Equal((1, 3, 3), (title.SelectedLanguage, title.SelectedDifficulty, title.SelectedTextSpeed));
		File.Delete(prefs);
	}

	[Fact]
	public void OffsetsAndChangesWrapAroundEachList()
	{
		TitleScreenScript title = new GameObject().AddComponent<TitleScreenScript>();
		// Offsets and changes wrap around their lists: -1 reaches the last language, and a change
		// of 4 lands the auto-skip setting on 1.
		Assert.Equal("localizedText_fr", title.GetOffsetLanguage(-1));
		Assert.Equal("MD", title.GetOffsetDifficulty(5));
		title.ChangeGameSpeed(-1);
		Assert.Equal(2, title.SelectedGameSpeed);
		title.ChangeAutoSkip(4);
		Assert.Equal(1, title.SelectedAutoSkip);
		Assert.Equal("HP +15%", title.GetOffsetDifficultyDesc(1));
	}

	[Fact]
	public void LocalizationLoadsAFileAndMarksUnknownKeys()
	{
		LocalizationManager localization = null;
		Engine.Build(() =>
		{
			localization = new GameObject().AddComponent<LocalizationManager>();
			localization.LanguageFile = "localizedText_fr";
			localization.DebugKey = "?";
		});
		Assert.Equal("Effet du terrain", localization.GetLocalizedValue("LandEffect_Field"));
		// A key missing from the file comes back as the key with DebugKey in front.
		Assert.Equal("?Nothing_here", localization.GetLocalizedValue("Nothing_here"));

		// A missing file logs an error but still reports loading as finished. The entries loaded
		// before are then gone, so the key is marked unknown.
		localization.LoadLocalizedText("no_such_file");
		Assert.Contains("Debug.LogError: Could not find Localization File. DO SOMETHING!", Log);
		Assert.True(localization.GetIsFinishedLoading());
		Assert.Equal("?LandEffect_Field", localization.GetLocalizedValue("LandEffect_Field"));
	}

	[Fact]
	public void VolumesAreMutedSetSavedAndRestored()
	{
		Start("VolumeControl");
		AudioSource music = null;
		Engine.Build(() =>
		{
			music = new GameObject("Music").AddComponent<AudioSource>();
			PlayerVolumeHandler handler = music.gameObject.AddComponent<PlayerVolumeHandler>();
			handler.AudioSourceIsType = PlayerVolumeHandler.AudioSourceVolumeType.Music;
		});
		// Turning the options toggle on makes the sliders findable, and one frame after they are
		// set the music source reads 0.25.
		GameObject.Find("VolumeOptions").GetComponent<Toggle>().isOn = true;
		GameObject.Find("SoundSlider").GetComponent<Slider>().value = 0.25f;
		GameObject.Find("MusicSlider").GetComponent<Slider>().value = 0.5f;
		Engine.Frame();
		Assert.Equal(0.25f, music.volume);
		GameObject.Find("MuteMusicButton").GetComponent<Toggle>().isOn = true;
		Engine.Frame();
		Assert.Equal(0f, music.volume);
		// Muting sets the music source to 0 and hides the music slider.
		Assert.Null(GameObject.Find("MusicSlider"));
		GameObject.Find("VolumeOptions").GetComponent<Toggle>().isOn = false;

		Engine.Reset();
		Start("VolumeControl");
		// After the restart, mute, the music volume of 0.5 and the sound volume of 0.25 come back
		// from the prefs file.
		Assert.True(VolumeControlScript.Instance.MutedMusic);
		Assert.Equal(0.5f, VolumeControlScript.Instance.MusicVolume);
		Assert.Equal(0.25f, VolumeControlScript.Instance.GetSoundVolume());
		File.Delete(prefs);
	}

	[Fact]
	public void GameOverMenuReturnsToTheTitleOrQuits()
	{
		Start("GameOver");
		GameObject.Find("MainMenuButton").GetComponent<Button>().onClick.Invoke();
		Seconds(1.4f);
		// No load at 1.4 s after the click, and the title screen has loaded by 1.6 s.
		Assert.DoesNotContain("Scene loaded: TitleScreen", Log);
		Seconds(0.2f);
		Assert.Contains("Scene loaded: TitleScreen", Log);

		Engine.Reset();
		Start("GameOver");
		GameObject.Find("QuitButton").GetComponent<Button>().onClick.Invoke();
		Seconds(1.6f);
		// The quit button asks the engine to quit within 1.6 s.
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void LinkButtonOpensItsPageAndChangesTheCursorOnHover()
	{
		Start("TitleScreen");
		GameObject link = GameObject.Find("URLButton");
		link.GetComponent<Button>().onClick.Invoke();
		// SendMessage delivers the hover events. Enter sets the link cursor and exit puts back the
		// default.
		link.SendMessage("OnMouseEnter", null);
		link.SendMessage("OnMouseExit", null);
		Assert.Contains("Application.OpenURL: https://example.com/", Log);
		Assert.Equal(new[] { "Cursor.SetCursor: LinkCursor", "Cursor.SetCursor: default" }, Log.FindAll(l => l.StartsWith("Cursor")));
	}
}
