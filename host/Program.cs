// The console start: does the engine's part (scenes, frames, keys) on the stand-in and prints what
// a player would see. One command a line on standard input; see README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	static readonly Dictionary<string, (string axis, float value)> Sticks = new Dictionary<string, (string, float)>
	{
		{ "up", ("Vertical", 1f) }, { "down", ("Vertical", -1f) },
		{ "left", ("Horizontal", -1f) }, { "right", ("Horizontal", 1f) },
	};
	static readonly Dictionary<string, string> Buttons = new Dictionary<string, string>
	{
		{ "submit", "Submit" }, { "cancel", "Cancel" },
	};

	/// <summary>
	/// Frames a text must stay unchanged to count as shown whole: longer than a level-up text's
	/// pause at each line break (0.42 s).
	/// </summary>
	const int SettleFrames = 15;
	static readonly Dictionary<Component, (string text, int frame)> pendingTexts = new Dictionary<Component, (string, int)>();
	static readonly Dictionary<Component, string> shownTexts = new Dictionary<Component, string>();
	static int frame;
	static string lastState;
	static GameObject hovered;

	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "TitleScreen";
		Engine.PrefsPath = Path.Combine(Directory.GetCurrentDirectory(), "player.prefs");
		Engine.TextSet += OnTextSet;
		Engine.SoundPlayed += (source, volume) => Engine.Output("Sound: " + source.name + " at volume " + volume.ToString("0.##", CultureInfo.InvariantCulture));
		Engine.ActiveSet += (go, shown) => Engine.Output((shown ? "Shown: " : "Hidden: ") + go.name);
		Scenes.RegisterAll();
		SceneManager.LoadScene(scene);
		Frame();

		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			if (!Run(words)) break;
		}
		foreach (var kv in new List<KeyValuePair<Component, (string text, int frame)>>(pendingTexts)) Show(kv.Key, kv.Value.text);
		return 0;
	}

	/// <summary>Carries out one input line; false on quit.</summary>
	static bool Run(string[] w)
	{
		string cmd = w[0].ToLowerInvariant();
		string rest = string.Join(" ", w, 1, w.Length - 1);
		if (cmd == "quit") return false;
		if (Buttons.ContainsKey(cmd)) { Engine.Press(Buttons[cmd]); Frame(); }
		else if (Sticks.ContainsKey(cmd)) { Push(cmd); Frame(); Release(cmd); }
		else if (cmd == "hold" && w.Length == 3) Hold(w[1].ToLowerInvariant(), int.Parse(w[2]));
		else if (cmd == "wait" && w.Length == 2) Wait(float.Parse(w[1], CultureInfo.InvariantCulture));
		else if (cmd == "axis" && w.Length == 3) Engine.SetAxis(w[1], float.Parse(w[2], CultureInfo.InvariantCulture));
		else if (cmd == "click") Click(rest);
		else if (cmd == "set" && w.Length >= 3) Slide(string.Join(" ", w, 1, w.Length - 2), float.Parse(w[w.Length - 1], CultureInfo.InvariantCulture));
		else if (cmd == "hover") Hover(rest);
		else Engine.Output("Unknown command: " + string.Join(" ", w));
		return !Engine.QuitRequested;
	}

	/// <summary>
	/// Keeps a text until it settles; a text that grows letter by letter stays one line, one
	/// replaced by other text is shown first, and one cleared before it settled is not shown.
	/// </summary>
	static void OnTextSet(Component c, string text)
	{
		(string text, int frame) pending;
		string shown;
		if (pendingTexts.TryGetValue(c, out pending))
		{
			if (pending.text == text) return;
			if (text.Length > 0 && !text.StartsWith(pending.text)) Show(c, pending.text);
		}
		else if (shownTexts.TryGetValue(c, out shown) && shown == text) return;
		pendingTexts[c] = (text, frame);
	}

	static void Show(Component c, string text)
	{
		pendingTexts.Remove(c);
		string shown;
		shownTexts.TryGetValue(c, out shown);
		if (!string.IsNullOrEmpty(text) && text != shown)
			Engine.Output("[" + (c ? c.name : "?") + "] " + text.Replace("\n", " / "));
		shownTexts[c] = text;
	}

	static void Push(string stick) { Engine.SetAxis(Sticks[stick].axis, Sticks[stick].value); }
	static void Release(string stick) { Engine.SetAxis(Sticks[stick].axis, 0f); }

	static void Hold(string key, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			if (Buttons.ContainsKey(key)) Engine.Hold(Buttons[key], true);
			else if (Sticks.ContainsKey(key)) Push(key);
			Frame();
		}
		if (Buttons.ContainsKey(key)) Engine.Hold(Buttons[key], false);
		else if (Sticks.ContainsKey(key)) Release(key);
	}

	static void Wait(float seconds)
	{
		for (float t = 0f; t < seconds && !Engine.QuitRequested; t += Engine.FrameStep) Frame();
	}

	static GameObject FindNamed(string name)
	{
		GameObject go = GameObject.Find(name);
		if (!go) Engine.Output("No object named " + name);
		return go;
	}

	static void Click(string name)
	{
		GameObject go = FindNamed(name);
		if (!go) return;
		Button button = go.GetComponent<Button>();
		Toggle toggle = go.GetComponent<Toggle>();
		if (button && button.interactable) button.onClick.Invoke();
		else if (toggle && toggle.interactable) toggle.isOn = !toggle.isOn;
		Frame();
	}

	static void Slide(string name, float value)
	{
		GameObject go = FindNamed(name);
		if (!go) return;
		go.GetComponent<Slider>().value = value;
		Frame();
	}

	static void Hover(string name)
	{
		if (hovered) hovered.SendMessage("OnMouseExit", null);
		hovered = name == "-" ? null : FindNamed(name);
		if (hovered) hovered.SendMessage("OnMouseEnter", null);
		Frame();
	}

	/// <summary>
	/// Runs one frame, then prints each text that has settled (so a line typed letter by letter
	/// shows once, whole; one cleared for a frame and shown again prints again) and the state of a
	/// battle or of the village when it changes.
	/// </summary>
	public static void Frame()
	{
		Engine.Frame();
		frame++;
		foreach (var kv in new List<KeyValuePair<Component, (string text, int frame)>>(pendingTexts))
			if (kv.Value.text.Length == 0 || frame - kv.Value.frame >= SettleFrames || Engine.QuitRequested) Show(kv.Key, kv.Value.text);
		string state = CurrentState();
		if (state != lastState && state != null) Engine.Output("State: " + state);
		lastState = state;
	}

	/// <summary>The state machine of the battle or the village, read as the editor's inspector would.</summary>
	public static string CurrentState()
	{
		MonoBehaviour owner = UnityEngine.Object.FindObjectOfType<GameplayManager>();
		if (!owner) owner = UnityEngine.Object.FindObjectOfType<ExplorationManager>();
		if (!owner) return null;
		object machine = owner.GetType().GetField("stateMachine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		object current = machine.GetType().GetField("currentState").GetValue(machine);
		return current == null ? null : current.GetType().Name;
	}
}
