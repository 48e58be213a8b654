using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class to handle selecting an interaction when a unit is given an order using a cross menu
/// </summary>
public class SelectItem : GameState
{
	/// <summary>
	/// Holds -1 until an item is picked; it restores the highlight when coming back from target
	/// selection.
	/// </summary>
	int lastItem = -1;
	Unit currentUnit;
	CrossMenu crossMenu;
	Animator unitAnimator;

	public SelectItem(StateMachine<GameState> parent) : base(parent)
	{}

	/// <summary>Handle input, and exiting back</summary>
	public override void Tick()
	{
		if (Input.GetButtonDown("Cancel"))
		{
			Singleton<GameplayManager>.Instance.commandCancelled.Play();
			stateMachine.GetState<UnitCommandPhase>().Enter(null);
			return;
		}

		//Allow mouse/clicking on cross menu
		if(crossMenu.GetButton() >= 0)
		{
			Singleton<GameplayManager>.Instance.commandSubmitted.Play();
			ItemPicked(crossMenu.GetButton());
		}
		// The cross menu slots are Up 0, Left 1, Right 2 and Down 3, so the weapon is on Up and
		// inventory items fill the others.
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

		List<CrossMenu.ButtonTemplate> menuTemplate = new List<CrossMenu.ButtonTemplate>();
		//Weapon is always first slot
		Weapon w = currentUnit.equipment.Find(x => x.slot == EquipmentSlot.Weapon) as Weapon;
		if(w)
			menuTemplate.Add(new CrossMenu.ButtonTemplate(w.displayName, w.icon, w.useAction ? "∞" : string.Empty, w.useAction != null));
		else
			menuTemplate.Add(new CrossMenu.ButtonTemplate(string.Empty, null, string.Empty, false));

		//add all items enabled, up to a max of 3
		for (int i = 0; i < currentUnit.inventory.Count && i < 3; i++)
		{
			menuTemplate.Add(new CrossMenu.ButtonTemplate(
				currentUnit.inventory[i].name,
				currentUnit.inventory[i].icon,
				currentUnit.inventory[i].consumable ? string.Empty : "∞",
				true
			));
		}

		//Load the buttons with the template
		crossMenu.LoadButtons(menuTemplate);

		if (unit == null)
		{
			crossMenu.Select(lastItem, true);
		}
		else
		{
			// A new unit starts on the first enabled slot, which skips a disabled weapon.
			for (int i = 0; i < menuTemplate.Count; i++)
			{
				if (menuTemplate[i].enabled == true)
				{
					Debug.Log("selecting: " + i);
					crossMenu.Select(i, true);
					break;
				}
			}
		}

		UnitWindow.Show(currentUnit);
		// start unit animation
		if (unitAnimator)
		{
			unitAnimator.SetFloat("Activated", 1.0f);
			unitAnimator.SetBool("IsActiveUnit", true);
		}
	}

	//kick to select target when an item is chosen
	private void ItemPicked(int index)
	{
		lastItem = index;
		ItemAction itemPicked;
		//if weapon, default to weapon
		if (index == 0)
			itemPicked = (currentUnit.equipment.Find(x => x.slot == EquipmentSlot.Weapon) as Weapon).useAction;
		else
			itemPicked = currentUnit.inventory[index - 1].item;

		List<MapTile> range = Pathfinding.GetTargetRange(currentUnit.Location, itemPicked.minRange, itemPicked.maxRange);
		List<Unit> targetList = new List<Unit>();
		foreach (MapTile tile in range)
		{
			Unit target = tile.GetUnit();
			// make sure the space has a unit present
			if(!target)
				continue;
			// is a valid target?
			if (IsValidTarget(currentUnit, target, itemPicked))
				targetList.Add(target);
		}
		//Clone an instance of item action to add details
		ItemAction toPass = GameObject.Instantiate(itemPicked);
		if(index == 0)
		{
			Weapon w = currentUnit.equipment.Find(x => x.slot == EquipmentSlot.Weapon) as Weapon;
			toPass.itemUsed = w;
		}
		else
		{
			toPass.itemUsed = currentUnit.inventory[index - 1];
		}
		
		stateMachine.GetState<SelectTarget>().Enter(currentUnit, toPass, range, targetList);
	}

	public bool IsValidTarget(Unit attacker, Unit defender, UnitAction action)
	{
		ItemAction act = action as ItemAction;
		// Only friendly items may target your own team, and only hostile items the other team; the
		// user's own tile is a valid target for friendly items when range allows.
		if (defender.team == attacker.team && act.hostile == false)
			return true;
		if (defender.team != attacker.team && act.hostile == true)
			return true;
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
