/*
 * Runs the four-way command menu for the active unit. Enter fills the CrossMenu, disabling Magic
 * when the unit has no spells and naming the defend slot after its class's defend action. It also
 * works out the basic attack's tile range and the valid targets inside it, and picks a starting
 * button. Tick moves the selection with the major input axis and hands a pressed button to
 * SelectedCommand, which enters SelectTarget, SelectItem or SelectSpell; Cancel goes back to
 * MovementPhase. The range and target lists built in Enter are reused when Attack is chosen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UnitCommandPhase : GameState
{
    /// <summary>
    /// Kept across calls, so Enter(null) reuses the unit from the last Enter that was given one.
    /// </summary>
    private Unit currentUnit;
    private CrossMenu crossMenu;

    List<MapTile> commandTileRange;
    List<Unit> commandValidTargets;
    Animator unitAnimator;

    /// <summary>
    /// Index of the last chosen command, -1 until one is picked; Enter(null) reselects it.
    /// </summary>
    private int lastCommand = -1;

    public UnitCommandPhase(StateMachine<GameState> parent) : base(parent)
    {

    }

    public override void Tick()
    {
        // Returning right away stops the rest of this Tick from reading the menu after the state
        // has changed.
        if (Input.GetButtonDown("Cancel"))
        {
            stateMachine.GetState<MovementPhase>().Enter(null);
            return;
        }

        // A non-negative value is the index of a pressed button.
        if (crossMenu.GetButton() >= 0)
        {
            GameplayManager.Instance.commandSubmitted.Play();
            SelectedCommand(crossMenu.GetButton());
        }


        // Up, Left, Right and Down select 0 to 3 in that order, the same positions SelectedCommand
        // treats as Attack, Magic, Item and Defend.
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

    /// <summary>
    /// Any index outside 0 to 3 is only stored in lastCommand.
    /// </summary>
    public void SelectedCommand(int index)
    {
        /* <commands>
               <command name="ATTACK" index="0" />
               <command name="MAGIC" index="1" />
               <command name="ITEM" index="2" />
               <command name="DEFEND" index="3" />
           </commands>     */

        lastCommand = index;

        if (index == 0)
        {
            UnitAction attackAction = currentUnit.GetBasicAttack();
            // Uses the range and targets worked out in Enter. With no targets, SelectTarget shows
            // the highlights but focuses no unit, so Submit does nothing there.
            stateMachine.GetState<SelectTarget>().Enter(currentUnit, attackAction, commandTileRange, commandValidTargets);
        }
        else if (index == 3) // Defend
        {
            // Update the unit's direction and set the activated state whilst in this state
            if (unitAnimator)
            {
                // SelectTarget.Enter turns Activated and IsActiveUnit back on for the same
                // animator, so of these only the FaceDown trigger lasts past the hand-off.
                unitAnimator.SetTrigger("FaceDown");
                unitAnimator.SetFloat("Activated", 0);
                unitAnimator.SetBool("IsActiveUnit", false);
            }
            // Defend targets only the unit itself, on its own tile.
            List<MapTile> tileRange = new List<MapTile>();
            tileRange.Add(currentUnit.Location);

            List<Unit> targets = new List<Unit>();
            targets.Add(currentUnit);
            stateMachine.GetState<SelectTarget>().Enter(currentUnit, currentUnit.GetClass().defendAction, tileRange, targets);
        }
        else if (index == 2) // Item
        {
            stateMachine.GetState<SelectItem>().Enter(currentUnit);
        }
        else if (index == 1) // Magic
        {
            stateMachine.GetState<SelectSpell>().Enter(currentUnit);
        }
    }

    public void Enter(Unit unit)
    {
        // Runs first so the previous state's Exit, which may hide unit windows, finishes before
        // this state shows its own.
        base.Enter();
        if(unit != null)
        {
            currentUnit = unit;
            unitAnimator = currentUnit.GetComponent<Animator>();
        }

        UserInterfaceManager.Instance.UpdateLandWindow(currentUnit);

        // Without a canvas, the state machine is cleared and the menu is not built.
        if (!UserInterfaceManager.Instance.canvas)
        {
            Debug.LogError("Could not find Canvas, aborting State Machine.");
            stateMachine.ClearState();
            return;
        }
        // true includes inactive children, since the menu is hidden while other states run.
        crossMenu = UserInterfaceManager.Instance.canvas.GetComponentInChildren<CrossMenu>(true);
        crossMenu.ClearButton();
        crossMenu.Show(true);

        List<CrossMenu.ButtonTemplate> buttonList = new List<CrossMenu.ButtonTemplate>();
        for (int index=0; index < crossMenu.commandMenu.Count; index++)
        {
            // Disables the Magic menu button if there's no spells for the player.
            var template = new CrossMenu.ButtonTemplate(crossMenu.commandMenu[index].name, 
                                                        crossMenu.commandMenu[index].icon, 
                                                        string.Empty, 
                                                        true);
            // Magic is disabled when the unit has no available spells.
            if (index == 1)
            {
                if (currentUnit.GetAvailableSpells().Count == 0)
                {
                    template.enabled = false;
                }
            }

            // The defend slot is labelled with the class's own defend action name.
            if (index == 3)
            {
                template.name = currentUnit.GetClass().defendAction.displayName;
            }

            buttonList.Add(template);
        }

        crossMenu.LoadButtons(buttonList);

        //First, determine valid targets at the current unit's position that the basic attack can work on
        commandValidTargets = new List<Unit>();
        UnitAction primaryAction = currentUnit.GetBasicAttack();
        // Tiles between the basic attack's minimum and maximum range around the unit.
        commandTileRange = Pathfinding.GetTargetRange(currentUnit.Location, primaryAction.minRange, primaryAction.maxRange);

        //Then, parse the tiles in this range for a unit that is a valid target
        foreach (MapTile tile in commandTileRange)
        {
            Unit tileUnit = tile.GetUnit();

            if (!tileUnit)
            {
                //If there is no unit on this tile, move on to the next one
                continue;
            }

            // Each unit inside that range is kept only if IsValidTarget accepts it for the basic
            // attack.
            if(IsValidTarget(currentUnit, tileUnit, primaryAction))
            {
                commandValidTargets.Add(tileUnit);
            }
        }

        // Starting button: after a return with a null unit, the last command; otherwise Attack
        // when a target is in range, else Defend.
        if(unit == null)
        {
            crossMenu.Select(lastCommand, true);
        }
        else if (commandValidTargets.Count > 0)
        {
            crossMenu.Select(0, true);
        }
        else
        {
            crossMenu.Select(3, true);
        }

        UnitWindow.Show(currentUnit);
        if (unitAnimator)
        {
            unitAnimator.SetFloat("Activated", 1);
            unitAnimator.SetBool("IsActiveUnit", true);
        }
    }

    /// <summary>
    /// AttackAction needs different teams. For a SpellAction, Allies needs the same team, Enemies a
    /// different one, and All accepts anyone, so an Allies spell aimed at an enemy returns false.
    /// Any other action type returns false.
    /// </summary>
    public bool IsValidTarget(Unit attacker, Unit defender, UnitAction action)
    {
        if (action is AttackAction)
        {
            return attacker.team != defender.team;
        }
        else if (action is SpellAction)
        {
            SpellAction spell = action as SpellAction;
            if (defender.team == attacker.team)
            {
                if (spell.targetFilter == UnitAction.TargetFilter.Allies)
                {
                    return true;
                }
            }
            if (defender.team != attacker.team)
            {
                if (spell.targetFilter == UnitAction.TargetFilter.Enemies)
                {
                    return true;
                }
            }
            if (spell.targetFilter == UnitAction.TargetFilter.All)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Resets the animator flags set in Enter and hides the menu.
    /// </summary>
    public override void Exit()
    {
        base.Exit();
        UnitWindow.HideAll();
        if (unitAnimator)
        {
            unitAnimator.SetFloat("Activated", 0);
            unitAnimator.SetBool("IsActiveUnit", false);
        }
        crossMenu.Show(false);
    }
}
