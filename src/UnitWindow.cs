using UnityEngine;
using UnityEngine.UI;

public class UnitWindow : MonoBehaviour
{
	// Which team is this window for
	// 0 for ally, 1 for enemy, any number for player team member
	[Range(0, 9)]
	public int teamWindow;
	/// <summary>
	/// Paired with teamWindow in ForTeam: a window matches directly only when both the team and the
	/// ally flag agree.
	/// </summary>
	public bool AllyWindow;

	// Components of this window
	public Image portraitImage;

	public Text unitName;
	public Text unitClass;
	public Text unitLevel;

	public Text unitHP;
	public Text unitMP;

	public Image HPBar, MPBar;
	public Image HPBarFull, MPBarFull;
	public Image HPBarEmpty, MPBarEmpty;

	public Image StatusBackground, StatusFrame;

	public Animator PortraitANM, SpeechBubbleANM;
	
	public GameObject LeaderSignOBJ;
	
	public Image PortraitDefault;
	public Image PortraitBlink;
	public Image PortraitTalk;
	public Image PortraitTalkBlink;
	
	private Unit CurrentUnit;

	void Awake()
	{
		// Only reports missing references. Execution continues, so later updates still fail on the
		// null fields. LeaderSignOBJ is not checked.
		if (portraitImage == null || unitName == null || unitClass == null
			|| unitLevel == null || unitHP == null || unitMP == null
            || HPBar == null || MPBar == null || StatusBackground == null
            || StatusFrame == null || HPBarEmpty == null || HPBarFull == null || MPBarEmpty == null || MPBarFull == null
            || PortraitTalkBlink == null || PortraitBlink == null || PortraitTalk == null || PortraitDefault == null)
		{
			Debug.LogError("Unit Window not set up, please fill in values");
		}
	}

	void Start()
	{
		gameObject.SetActive (true);
	}

	// Update the unit window with the unit's info
	public static void Show(Unit unit)
	{
		Show(unit, true, false);
	}

	public static void Show(Unit unit, bool exclusive)
	{
		Show(unit, exclusive, false);
	}

	public static void Show(Unit unit, bool exclusive, bool Ally)
	{
		// NaN means no override: UpdateWindow then falls back to the unit's own current HP and MP.
		Show(unit, exclusive, float.NaN, float.NaN, Ally);
	}

	public static void Show(Unit unit, bool exclusive = true, float tempHP = float.NaN, float tempMP = float.NaN, bool Ally = false)
	{
		// HideAll before showing this one, if only the unitwindow should be shown
		// Otherwise, the alreay active windows show be kept
		if(exclusive)
		{
			HideAll();
		}
		
		// Loop through all UnitWindow scripts in the canvas
		foreach(UnitWindow window in Singleton<UserInterfaceManager>.Instance.canvas.GetComponentsInChildren<UnitWindow>())
		{
			// If the window is for the given team, then update and show
			if(window.ForTeam(unit.team, Ally))
			{
				window.UpdateWindow(unit, tempHP, tempMP);
            
				window.Show(true);
				
				// Recorded so HideWindow and HideAllExcept can later find windows by the unit they
				// show.
				window.CurrentUnit = unit;
			}
		}
	}

	// Check if the window is for the given team
	private bool ForTeam(int team, bool Ally)
	{
		// If the window is for this team
		// Or the window isn't ally or enemy, but is the team being targeted is an ally
		if(team == teamWindow && AllyWindow == Ally)
		{
			return true;
		}
		else if(teamWindow == 1 && team != Unit.Team.Player)
		{
			return true;
		}
		else
			return false;
	}


	// Hide all unit windows
	public static void HideAll()
	{
		foreach(UnitWindow window in Singleton<UserInterfaceManager>.Instance.canvas.GetComponentsInChildren<UnitWindow>())
		{
			window.Show(false);
		}
	}

	// Hide all unit windows, but a single unit
	public static void HideAllExcept(Unit UnitToKeep)
	{
		foreach(UnitWindow window in Singleton<UserInterfaceManager>.Instance.canvas.GetComponentsInChildren<UnitWindow>())
		{
			if(window.CurrentUnit != UnitToKeep)
				window.Show(false);
		}
	}

	// Hide a specific window
	public static void HideWindow(Unit UnitToHide)
	{
		foreach(UnitWindow window in Singleton<UserInterfaceManager>.Instance.canvas.GetComponentsInChildren<UnitWindow>())
		{
			if(window.CurrentUnit == UnitToHide)
				window.Show(false);
		}
	}

	// Fade in/out unit window
	public void Show(bool enabled)
	{
		Animator ANM = gameObject.GetComponent<Animator>();
		// A window without an Animator is silently never shown or hidden.
		if(ANM)
			ANM.SetBool ("IsVisible", enabled);
	}
	
	public void SilencePortrait()
	{
		if(PortraitANM)
		{
			PortraitANM.SetBool("IsChatting", false);
		}
		
		if(SpeechBubbleANM)
		{	
			// Instant is set before ShowBubble is cleared so the bubble hides at once.
			SpeechBubbleANM.SetBool("Instant", true);
			SpeechBubbleANM.SetBool("ShowBubble", false);
		}
	}

	// Animate bars depending on unit HP percentage
	public void UpdateWindow(Unit unit, float tempHP = float.NaN, float tempMP = float.NaN)
	{
		// If there's no unit for some reason, abandon all hope
		if(!unit) return;
		
        float status1Width;
        float status2Width;
		float statusWidth;

		// Check if we and passing in temporary values (As in, another unit is getting damaged for an enemy unit window)
		float CurHP = (float.IsNaN(tempHP)) ? unit.CurrentHP : tempHP;
		float CurMP = (float.IsNaN(tempMP)) ? unit.CurrentMP : tempMP;

		// Update the text
		unitName.text = LocalizationManager.instance.GetLocalizedValue(unit.displayName);
		unitClass.text = LocalizationManager.instance.GetLocalizedValue(unit.GetClass().displayName);
		unitLevel.text = unit.level.ToString().PadLeft(2, ' ');

		//Don't show the leader icon if this isn't the leader
		LeaderSignOBJ.SetActive(unit.IsLeader);

		// Update the HP and MP texts
		unitHP.text = CurHP.ToString().PadLeft(3, ' ') + "/" + Mathf.FloorToInt(unit.GetStat(StatType.HP, true)).ToString().PadLeft(3, ' ');
		unitMP.text = CurMP.ToString().PadLeft(3, ' ') + "/" + Mathf.FloorToInt(unit.GetStat(StatType.MP, true)).ToString().PadLeft(3, ' ');

		// Update bar sizes
		HPBar.rectTransform.sizeDelta = new Vector2(Mathf.Min(Mathf.FloorToInt(unit.GetStat(StatType.HP, true)) * 4, 396), HPBar.rectTransform.sizeDelta.y);
		MPBar.rectTransform.sizeDelta = new Vector2(Mathf.Min(Mathf.FloorToInt(unit.GetStat(StatType.MP, true)) * 4, 396), MPBar.rectTransform.sizeDelta.y);
		HPBarFull.rectTransform.sizeDelta = new Vector2(Mathf.Min(CurHP * 4, 396), HPBarFull.rectTransform.sizeDelta.y);
		MPBarFull.rectTransform.sizeDelta = new Vector2(Mathf.Min((CurMP) * 4, 396), MPBarFull.rectTransform.sizeDelta.y);

		// The empty backing bar copies the max-stat bar's width, so it is drawn at full length
		// behind the current-value bar.
		HPBarEmpty.rectTransform.sizeDelta = new Vector2(HPBar.rectTransform.sizeDelta.x, HPBarEmpty.rectTransform.sizeDelta.y);
		MPBarEmpty.rectTransform.sizeDelta = new Vector2(MPBar.rectTransform.sizeDelta.x, MPBarEmpty.rectTransform.sizeDelta.y);
		
        // Update window size to fit text, bars

		status1Width = Mathf.Max(HPBar.rectTransform.sizeDelta.x, MPBar.rectTransform.sizeDelta.x) + 170;
		status2Width = unitName.preferredWidth + unitClass.preferredWidth + unitLevel.preferredWidth + 80;

        statusWidth = Mathf.Max(status1Width, status2Width);
        StatusBackground.rectTransform.sizeDelta = new Vector2(statusWidth, StatusBackground.rectTransform.sizeDelta.y);
		StatusFrame.rectTransform.sizeDelta = new Vector2(statusWidth, StatusFrame.rectTransform.sizeDelta.y);

        // Update Portrait
        PortraitDefault.sprite = unit.GetClass().Portrait_Default;
		PortraitTalk.sprite = unit.GetClass().Portrait_Talk;
		PortraitBlink.sprite = unit.GetClass().Portrait_Blink;
		PortraitTalkBlink.sprite = unit.GetClass().Portrait_TalkBlink;

	}

}
