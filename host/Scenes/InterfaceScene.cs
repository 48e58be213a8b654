// Scene builder for Interface: the HUD that UserInterfaceManager loads beside a battle or the village
// (unit windows, command cross menu, status window, speech bubbles, land window, map rules, XP popups).
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	public static void Interface()
	{
		GameObject canvas = Make("InterfaceCanvas", null, "Interface");
		canvas.AddComponent<Canvas>();
		InterfaceUnitWindow("Hero", canvas, 0, false);
		InterfaceUnitWindow("Enemy", canvas, 1, false);
		InterfaceUnitWindow("Ally", canvas, 0, true);
		InterfaceCrossMenu(canvas);
		InterfaceStatusWindow(canvas);
		foreach (string side in new[] { "Hero", "Enemy", "Ally" })
			InterfaceSpeaker(side, canvas);

		GameObject land = Make("LandWindow", canvas);
		Animate(land);
		InterfaceImage("TerrainBackground", land);
		InterfaceText("TerrainName", land);
		InterfaceText("TerrainDescription", land);
		InterfaceText("TerrainDamageValue", land);

		// No terrain has its own background or ground tile: every terrain gets the (empty) defaults.
		GameObject rules = Make("MapRules");
		CombatScapeVisuals scapes = rules.AddComponent<CombatScapeVisuals>();
		scapes.CombatScapes = new List<Sprite>();
		scapes.MatchType = new List<TerrainType>();
		GroundTileVisuals tiles = rules.AddComponent<GroundTileVisuals>();
		tiles.GroundTiles = new List<Sprite>();
		tiles.MatchType = new List<TerrainType>();

		GameObject events = Make("EventSystem");
		events.AddComponent<EventSystem>();
		events.AddComponent<DisableMouseDeselect>();
		BattleSound(Make("Interface_ChangeSelection", null, "Audio"));
		InterfaceXPIndicator();
	}

	static Text InterfaceText(string name, GameObject parent)
	{
		return Make(name, parent).AddComponent<Text>();
	}

	static Image InterfaceImage(string name, GameObject parent)
	{
		return Make(name, parent).AddComponent<Image>();
	}

	/// <summary>
	/// A unit window (Hero/Enemy/AllyWindow): shown for a team-0 unit as hero or ally, or for any
	/// other team on teamWindow 1; its Animator takes IsVisible.
	/// </summary>
	static void InterfaceUnitWindow(string side, GameObject canvas, int team, bool ally)
	{
		GameObject go = Make(side + "Window", canvas);
		Animate(go);
		UnitWindow window = go.AddComponent<UnitWindow>();
		window.teamWindow = team;
		window.AllyWindow = ally;
		foreach (string field in new[] { "Name", "Class", "Level", "HP", "MP" })
			Set(window, "unit" + field, InterfaceText(side + field, go));
		foreach (string field in new[] { "HPBar", "MPBar", "HPBarFull", "MPBarFull", "HPBarEmpty", "MPBarEmpty", "StatusBackground", "StatusFrame" })
			Set(window, field, InterfaceImage(side + field, go));
		window.portraitImage = InterfaceImage(side + "Portrait", go);
		foreach (string field in new[] { "PortraitDefault", "PortraitBlink", "PortraitTalk", "PortraitTalkBlink" })
			Set(window, field, InterfaceImage(side + field, window.portraitImage.gameObject));
		window.LeaderSignOBJ = Make(side + "LeaderSign", go);
	}

	/// <summary>
	/// The command menu: four buttons (0 up, 1 left, 2 right, 3 down) whose clicks call
	/// ActivateButton, and the command presets whose names are localization keys.
	/// </summary>
	static void InterfaceCrossMenu(GameObject canvas)
	{
		GameObject go = Make("CrossMenu", canvas);
		go.AddComponent<CanvasGroup>();
		CrossMenu menu = go.AddComponent<CrossMenu>();
		Set(menu, "description", InterfaceText("CrossMenuDescription", go));
		List<CrossMenuButton> buttons = new List<CrossMenuButton>();
		string[] places = { "Up", "Left", "Right", "Down" };
		for (int i = 0; i < places.Length; i++)
		{
			int index = i;
			GameObject slot = Make("CrossMenu" + places[i], go);
			slot.AddComponent<Button>().onClick.AddListener(() => menu.ActivateButton(index));
			CrossMenuButton button = slot.AddComponent<CrossMenuButton>();
			button.icon = InterfaceImage(slot.name + "Icon", slot);
			button.hint = InterfaceText(slot.name + "Hint", slot);
			buttons.Add(button);
		}
		Set(menu, "buttons", buttons);
		menu.commandMenu = new List<CrossMenu.ButtonTemplate>();
		foreach (string command in new[] { "Attack", "Magic", "Item", "Stay" })
			menu.commandMenu.Add(new CrossMenu.ButtonTemplate(command, null));
	}

	static void InterfaceStatusWindow(GameObject canvas)
	{
		GameObject go = Make("StatusWindow", canvas);
		go.AddComponent<CanvasGroup>();
		StatusWindow status = go.AddComponent<StatusWindow>();
		foreach (string field in new[] { "atk", "def", "agi", "mov", "crit", "double", "parry", "counter" })
			Set(status, field + "Value", InterfaceText("Status" + char.ToUpper(field[0]) + field.Substring(1), go));
		Set(status, "detailsBlock", InterfaceText("StatusDetails", go));
		GameObject xp = Make("StatusXPHolder", go);
		Set(status, "xpHolder", xp);
		Set(status, "xpValue", InterfaceText("StatusXP", xp));
	}

	/// <summary>
	/// One side's talking parts: the portrait background (IsChatting, Portrait_Chat; the voice),
	/// the bubble controller (Instant, ShowBubble), the bubble and its text, whose child Animator
	/// is the confirm arrow (Visible).
	/// </summary>
	static void InterfaceSpeaker(string side, GameObject canvas)
	{
		GameObject portrait = Make(side + "PortraitBackground", canvas);
		Animate(portrait);
		BattleSound(portrait, PlayerVolumeHandler.AudioSourceVolumeType.Voice);
		GameObject controller = Make(side + "SpeechBubbleController", canvas);
		Animate(controller);
		GameObject bubble = Make(side + "SpeechBubble", controller);
		bubble.AddComponent<Image>();
		Animate(Make(side + "ConfirmArrow", InterfaceText(side + "SpeechText", bubble).gameObject));
	}

	/// <summary>
	/// The XP popups, hidden until shown. As their clips would, each one ends with a KillSelf event
	/// that hides it again (StatUpText once its Hide trigger is set), and loops back to its start
	/// so it plays again when next shown.
	/// </summary>
	static void InterfaceXPIndicator()
	{
		XPIndicatorScript indicator = Make("XPIndicator").AddComponent<XPIndicatorScript>();
		indicator.LevelUpText = InterfacePopup("LevelUpText", indicator.gameObject, new RuntimeAnimatorController()
			.AddState("Show", 1.5f, "Show").AddEvent("Show", 1.5f, "KillSelf"));
		indicator.XPGainText = InterfacePopup("XPGainText", indicator.gameObject, new RuntimeAnimatorController()
			.AddState("Show", 1f, "Show").AddEvent("Show", 1f, "KillSelf"));
		indicator.StatUpText = InterfacePopup("StatUpText", indicator.gameObject, new RuntimeAnimatorController()
			.AddState("Show")
			.AddState("Hide", 0.5f, "Show").AddTransition("Hide", "Hide").AddEvent("Hide", 0.5f, "KillSelf"));
	}

	static GameObject InterfacePopup(string name, GameObject parent, RuntimeAnimatorController controller)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<TextMeshPro>();
		go.AddComponent<AnimatorDeactivator>();
		Animate(go, controller);
		go.SetActive(false);
		return go;
	}
}
