// Scene builders for the title screen, the volume options it loads beside it, and the game-over menu.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Shared with MapSceneManagers, so every LocalizationManager built by these builders gets the
	/// same DebugKey.
	/// </summary>
	public const string DebugKey = "MISSING:";

	public static void TitleScreen()
	{
		// The title screen always makes a fresh LocalizationManager with the main-menu language
		// file, while MapSceneManagers makes one only when none was kept from an earlier scene.
		LocalizationManager localization = Make("LocalizationManager").AddComponent<LocalizationManager>();
		localization.LanguageFile = "localizedText_mainmenu";
		localization.DebugKey = DebugKey;
		Make("DifficultyManager").AddComponent<DifficultyManager>();
		Make("TimeManipulationManager").AddComponent<TimeManipulationManager>();
		Make("TitleScreen").AddComponent<TitleScreenScript>();

		GameObject label = Make("Label");
		label.AddComponent<Text>();
		Animate(label);
		foreach (string name in new[] { "TitleBox", "AnimatedTitleScreen", "BlackOverlay", "Credits" })
			Animate(Make(name));

		// Only the difficulty spinner uses withDescription, so it alone gets a TextMeshProUGUI
		// description under each of its three choices; the language, auto-skip and game-speed
		// spinners share the plain SwapperScript.
		Spinner<SwapperScript>("LanguageSpinner", "ChangeLanguage", false);
		Spinner<DifficultySwapperScript>("DifficultySpinner", "ChangeDifficulty", true);
		Spinner<TextSpeedSwapperScript>("TextSpeedSpinner", "ChangeTextSpeed", false);
		Spinner<SwapperScript>("AutoSkipSpinner", "ChangeAutoSkip", false);
		Spinner<SwapperScript>("GameSpeedSpinner", "ChangeGameSpeed", false);

		GameObject link = Make("URLButton");
		link.AddComponent<BoxCollider>();
		URLScript url = link.AddComponent<URLScript>();
		url.URLDestination = "https://example.com/";
		url.cursorTexture = new Texture2D { name = "LinkCursor" };
		link.AddComponent<Button>().onClick.AddListener(url.ClickURL);
	}

	/// <summary>
	/// A spinner: while Prev or Next is set its controller plays a state whose event calls the
	/// parent swapper's handler with -1 or +1 (Show: with 0, to label the current choice); three
	/// child swappers of the same kind show the choices around the selected one.
	/// </summary>
	static void Spinner<T>(string name, string handler, bool withDescription) where T : MonoBehaviour
	{
		GameObject spinner = Make(name);
		// Each trigger's transition leads to the state of the same name, so setting the Prev
		// trigger enters Prev, whose event fires at 0 s and which falls back to Idle after 0.25 s.
		Animate(spinner, new RuntimeAnimatorController()
			.AddState("Idle")
			.AddState("Prev", 0.25f, "Idle").AddTransition("Prev", "Prev").AddEvent("Prev", 0f, handler, -1)
			.AddState("Next", 0.25f, "Idle").AddTransition("Next", "Next").AddEvent("Next", 0f, handler, 1)
			.AddState("Show", 0.25f, "Idle").AddTransition("Show", "Show").AddEvent("Show", 0f, handler, 0));
		// Only the spinner's own swapper gets Parent = true; each child swapper instead gets an
		// Offset.
		Set(spinner.AddComponent<T>(), "Parent", true);
		string[] names = { "Previous", "Selected", "Next" };
		for (int offset = -1; offset <= 1; offset++)
		{
			// The choice's name is the spinner's name without "Spinner" plus the word for its
			// offset: for LanguageSpinner, offset -1 reads names[0] and gives LanguagePrevious,
			// then LanguageSelected and LanguageNext.
			GameObject choice = Make(name.Replace("Spinner", "") + names[offset + 1], spinner);
			choice.AddComponent<Text>();
			Set(choice.AddComponent<T>(), "Offset", offset);
			if (withDescription)
				Make(choice.name + "Description", choice).AddComponent<TextMeshProUGUI>();
		}
	}

	public static void VolumeControl()
	{
		GameObject root = Make("VolumeControl");
		VolumeControlScript control = root.AddComponent<VolumeControlScript>();
		GameObject menu = Make("VolumeOptions", root);
		Toggle menuToggle = menu.AddComponent<Toggle>();
		menuToggle.isOn = false;
		VolumeOptions options = menu.AddComponent<VolumeOptions>();
		control.VolumeSystem = options;
		// The listener ignores the toggle's new value, so every change, on or off, calls the same
		// ToggleSlidersButton_Click.
		menuToggle.onValueChanged.AddListener(on => options.ToggleSlidersButton_Click());

		GameObject sliders = Make("VolumeSliders", menu);
		Set(options, "SlidersSubMenuObject", sliders);
		string[] channels = { "Sound", "Music", "Voice" };
		System.Action[] clicks = { options.ToggleMuteSoundButton_Click, options.ToggleMuteMusicButton_Click, options.ToggleMuteVoiceButton_Click };
		System.Action[] slides = { options.SoundSlider_ValueChanged, options.MusicSlider_ValueChanged, options.VoiceSlider_ValueChanged };
		// The slider start values are read from the control right after it was added, before any
		// slider exists.
		float[] volumes = { control.SoundVolume, control.MusicVolume, control.VoiceVolume };
		for (int i = 0; i < channels.Length; i++)
		{
			string channel = channels[i];
			// Copied into locals because a lambda capturing the loop variable i would read its
			// final value 3 and index past the arrays.
			System.Action click = clicks[i], slide = slides[i];
			GameObject label = Make(channel + "Label", sliders);
			label.AddComponent<Text>();
			label.AddComponent<LocalizedText>().key = channel;
			GameObject mute = Make("Mute" + channel + "Button", sliders);
			Toggle toggle = mute.AddComponent<Toggle>();
			toggle.isOn = false;
			GameObject muted = Make("Muted" + channel + "Image", sliders);
			muted.AddComponent<Image>();
			GameObject slider = Make(channel + "Slider", sliders);
			Slider bar = slider.AddComponent<Slider>();
			// The start value is set before the listener below is added, so building the slider
			// does not call the slide handler.
			bar.value = volumes[i];
			// The field names match the object names, for example MuteSoundButton, MutedSoundImage
			// and SoundSlider for the Sound channel.
			Set(options, "Mute" + channel + "Button", mute);
			Set(options, "Muted" + channel + "Image", muted);
			Set(options, channel + "Slider", slider);
			toggle.onValueChanged.AddListener(on => click());
			bar.onValueChanged.AddListener(value => slide());
		}
		sliders.SetActive(false);
	}

	public static void GameOver()
	{
		GameObject menu = Make("GameOver");
		GameOver gameOver = menu.AddComponent<GameOver>();
		// chime is filled through Set, which also reaches non-public fields, with an AudioSource
		// on the menu object itself.
		Set(gameOver, "chime", menu.AddComponent<AudioSource>());
		Make("MainMenuButton", menu).AddComponent<Button>().onClick.AddListener(gameOver.GoToMainMenu);
		Make("QuitButton", menu).AddComponent<Button>().onClick.AddListener(gameOver.QuitGame);
	}
}
