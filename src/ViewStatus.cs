/*
 * Shows a unit's status window beside a cross menu of its equipped weapon and up to three
 * inventory items. Enter loads both. Tick only moves the highlighted button with the major axis,
 * and Submit or Cancel both return to CursorInspection, whose Enter exits this state. Passing null
 * to Enter reuses the last unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ViewStatus : GameState
{
    StatusWindow statusWindow;
    Unit currentUnit;
    CrossMenu crossMenu;
    public ViewStatus(StateMachine<GameState> parent) : base(parent)
    {

    }

    /* Key binds:
     * Action - Submit
     * Escape - Cancel
     */
    public override void Tick()
    {
        
        // Submit does the same as Cancel, so no button choice is ever acted on here.
        if (Input.GetButtonDown("Submit") || Input.GetButtonDown("Cancel"))
        {
            /* <commands>
                <command name="WEAPON" index="0" />
                <command name="1" index="1" />
                <command name="2" index="2" />
                <command name="3" index="3" />
            </commands>      */

            GameplayManager.Instance.commandCancelled.Play();
            stateMachine.GetState<CursorInspection>().Enter(null);
            return;
        }

        // Same axis-to-slot layout as the command menu: Up 0, Left 1, Right 2, Down 3.
        switch (InputManager.GetMajorAxis())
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
        if (unit != null)
        {
            currentUnit = unit;
        }

        // Only logs; the lines below still use currentUnit.
        if (!currentUnit)
        {
            Debug.LogError("Tried to open status window on invalid unit");
        }

        statusWindow = UserInterfaceManager.Instance.canvas.GetComponentInChildren<StatusWindow>();
        statusWindow.LoadUnit(currentUnit);
        statusWindow.Show(true);

        crossMenu = UserInterfaceManager.Instance.canvas.GetComponentInChildren<CrossMenu>(true);
        crossMenu.Show(true);
        crossMenu.ClearButton();

        List<CrossMenu.ButtonTemplate> buttonList = new List<CrossMenu.ButtonTemplate>();

        // The first equipment in the weapon slot, or null when none is there or it is not a
        // Weapon.
        Weapon weapon = (currentUnit.equipment.Find(x => x.slot == EquipmentSlot.Weapon)) as Weapon;
        if (weapon)
        {
            buttonList.Add(new CrossMenu.ButtonTemplate(weapon.displayName, weapon.icon, weapon.useAction ? "∞" : string.Empty, true));
        }
        else
        {
            // A disabled blank keeps slot 0 for the weapon, so items always start at slot 1.
            buttonList.Add(new CrossMenu.ButtonTemplate(string.Empty, null, string.Empty, false));
        }
        // At most three items fill slots 1 to 3, and fewer items leave fewer buttons.
        // Non-consumable items get the ∞ mark.
        for(int i=0; i<currentUnit.inventory.Count&&i<3; i++)
        {
            var template = new CrossMenu.ButtonTemplate(currentUnit.inventory[i].name,
                                                        currentUnit.inventory[i].icon,
                                                        currentUnit.inventory[i].consumable ? string.Empty : "∞",
                                                        true);
            buttonList.Add(template);
        }

        crossMenu.LoadButtons(buttonList);

        // Find the first available button
        for(int i=0; i < buttonList.Count; i++)
        {
            // Selects the first enabled button. With no weapon and two items that is slot 1; with
            // no weapon and no items, nothing is selected.
            if(buttonList[i].enabled)
            {
                crossMenu.Select(i, true);
                break;
            }
        }
    }

    /// <summary>
    /// Hides the status window and menu opened by Enter.
    /// </summary>
    public override void Exit()
    {
        base.Exit();
        statusWindow.Show(false);
        crossMenu.Show(false);
    }
}
