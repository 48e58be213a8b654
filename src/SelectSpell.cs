using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles selecting a spell for a unit using a cross menu
/// </summary>
public class SelectSpell : GameState
{
	Unit currentUnit;
	CrossMenu crossMenu;
	Animator unitAnimator;

	List<CrossMenu.ButtonTemplate> menuTemplate = new List<CrossMenu.ButtonTemplate>();
	/// <summary>
	/// -1 means the collection list is showing; any other value is the open collection's index, so
	/// Cancel steps back one level.
	/// </summary>
	int collectionSelected = -1;
	int lastCommand = -1;
	List<SpellCollection> availableSpells = new List<SpellCollection>();

	public SelectSpell(StateMachine<GameState> parent) : base(parent)
	{}

	/// <summary>Handle input, and exiting back</summary>
	public override void Tick()
	{
		if (Input.GetButtonDown("Cancel"))
		{
			Singleton<GameplayManager>.Instance.commandCancelled.Play();
			//Exiting Collections goes back to the command phase, choosing spells going back goes to collections
			if (collectionSelected == -1)
				stateMachine.GetState<UnitCommandPhase>().Enter(null);
			else
			{
				LoadCollections();
				// Highlights the collection just left, and clears the pending click so Cancel
				// isn't read as a choice in the same frame.
				crossMenu.Select(collectionSelected, true);
				collectionSelected = -1;
				crossMenu.ClearButton();
			}
		}
		//Allow mouse/clicking on cross menu
		if(crossMenu.GetButton() >= 0)
		{
			Singleton<GameplayManager>.Instance.commandSubmitted.Play();
			SelectedMenuOption(crossMenu.GetButton());
		}
		switch(InputManager.GetMajorAxis())
		{
			case InputManager.Axis.Up: 
				crossMenu.Select(0);
				break;
			case InputManager.Axis.Down:
				crossMenu.Select(3);
				break;
			case InputManager.Axis.Left:
				crossMenu.Select(1);
				break;
			case InputManager.Axis.Right:
				crossMenu.Select(2);
				break;
		}
	}

	public void Enter(Unit unit)
	{
		base.Enter();

		if(unit != null)
		{
			//Entering with a new unit; null means continuing back from the Select Target menu
			currentUnit = unit;
			unitAnimator = currentUnit.GetComponent<Animator>();
		}

		Singleton<UserInterfaceManager>.Instance.UpdateLandWindow(currentUnit);

		if(!Singleton<UserInterfaceManager>.Instance.canvas)
		{
			Debug.LogError("Could not find Canvas, aborting State Machine.");
			stateMachine.ClearState();
			return;
		}

		//enable the Cross Menu UI
		crossMenu = Singleton<UserInterfaceManager>.Instance.canvas.GetComponentInChildren<CrossMenu>(true);
		crossMenu.Show(true);
		crossMenu.ClearButton();
		//get spells and spell collection names
		availableSpells = currentUnit.GetAvailableSpells();
		// A new unit always starts at the collection level; null means coming back from targeting,
		// which reopens the same collection.
		if(unit != null)
			collectionSelected = -1;
		if(collectionSelected == -1)
			LoadCollections();
		else
			LoadSpells();

		//Load the buttons and select one
		if (unit == null)
		{
			// lastCommand indexes the level that was showing when it was saved, so coming back
			// from targeting highlights the chosen spell.
			crossMenu.Select(lastCommand, true);
		}
		else
		{
			crossMenu.Select(0, true);
		}

		UnitWindow.Show(currentUnit);
		//start unit animation
		if (unitAnimator)
		{
			unitAnimator.SetFloat("Activated", 1.0f);
			unitAnimator.SetBool("IsActiveUnit", true);
		}
	}

	private void SelectedMenuOption(int index)
	{
		//Clear Button
		crossMenu.ClearButton();
		lastCommand = index;
		//check if its when its showing collections of spells, or the spell options
		if(collectionSelected == -1)
		{
			//save collection index and go to spells
			collectionSelected = index;
			LoadSpells();
			crossMenu.Select(0, true);
		}
		else
		{
			// let player select spell
			// first get their range and targeting
			SpellAction spell = availableSpells[collectionSelected].spells[index].spell;
			List<MapTile> range = Pathfinding.GetTargetRange(currentUnit.Location, spell.minRange, spell.maxRange);
			List<Unit> targetList = new List<Unit>();
			foreach (MapTile tile in range)
			{
				Unit target = tile.GetUnit();
				// make sure there is in fact a Unit at the target
				if(!target)
					continue;
				// is a valid target?
				if (IsValidTarget(currentUnit, target, spell))
					targetList.Add(target);
			}
			stateMachine.GetState<SelectTarget>().Enter(currentUnit, spell, range, targetList);
		}
	}

	private void LoadSpells()
	{
		menuTemplate.Clear();
		foreach (SpellListEntry entry in availableSpells[collectionSelected].spells)
		{
			// Spells the unit can't afford, or any spell while casting is blocked, are shown but
			// disabled; the cost label stays.
			bool isEnabled = currentUnit.CurrentMP >= entry.spell.mpCost;
			menuTemplate.Add(new CrossMenu.ButtonTemplate(entry.spell.displayName, entry.spell.uiIcon, entry.spell.mpCost.ToString(), isEnabled && !currentUnit.PreventSpellcasting()));				
		}
		crossMenu.LoadButtons(menuTemplate);
	}

	private void LoadCollections()
	{
		menuTemplate.Clear();
		foreach (SpellCollection collec in availableSpells)
		{
			menuTemplate.Add(new CrossMenu.ButtonTemplate(collec.collectionName, collec.icon, string.Empty, true));
		}
		crossMenu.LoadButtons(menuTemplate);
	}

	public bool IsValidTarget(Unit attacker, Unit defender, UnitAction action)
	{
		//For attack actions only the other team is valid
		if(action is AttackAction)
			return attacker.team != defender.team;
		if (action is SpellAction)
		{
			SpellAction act = action as SpellAction;
			if(defender.team == attacker.team && act.targetFilter == UnitAction.TargetFilter.Allies)
				return true;
			if(defender.team != attacker.team && act.targetFilter == UnitAction.TargetFilter.Enemies)
				return true;
			// All accepts any unit in range, the caster included.
			if(act.targetFilter == UnitAction.TargetFilter.All)
				return true;
		}
		return false;
	}

	public override void Exit()
	{
		base.Exit();
		UnitWindow.HideAll();
		if (unitAnimator)
		{
			unitAnimator.SetFloat("Activated", 0.0f);
			unitAnimator.SetBool("IsActiveUnit", false);
		}
		//Disable UI
		crossMenu.Show(false);
	}
}
