using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// State where the player steers between units in range with directional input and confirms a
/// target for the current unit's action.
/// </summary>
public class SelectTarget : GameState
{
    UnitWindow unitWindow;
    Unit currentUnit;        //This is the Unit we are currently selecting a target for
    Unit focusedUnit;     //This is the Unit we are currently focused on as a target
    List<Unit> unitsInRange;
    List<Unit> validUnits;
    UnitAction currentAction;
    Animator currentUnitAnimator;
    Cursor cursor;


    public SelectTarget(StateMachine<GameState> parent) : base(parent)
    {

    }

    public override void Tick()
    {
        // Cancel returns to the menu the action came from: defend goes to the command menu, other
        // spells to spell selection, items to item selection, attacks to the command menu.
        if (Input.GetButtonDown("Cancel"))
        {
            GameplayManager.Instance.commandCancelled.Play();
            if (currentAction is SpellAction)
            {
                //Going to assume we're targeting a defend action
                if (currentAction == currentUnit.GetClass().defendAction)
                {
                    stateMachine.GetState<UnitCommandPhase>().Enter(null);
                }
                else
                {
                    stateMachine.GetState<SelectSpell>().Enter(null);
                }

            }
            else if (currentAction is ItemAction)
            {
                stateMachine.GetState<SelectItem>().Enter(null);
            }
            else
            {
                stateMachine.GetState<UnitCommandPhase>().Enter(null);
            }
            //This should return us to the previous menu for currentUnit
        }
        else if (Input.GetButtonDown("Submit") && focusedUnit)
        {
            GameplayManager.Instance.commandSubmitted.Play();

            //This should send both currentUnit and focused unit to their combat scapes
            //We need to preserve a reference to focusedUnit for the combat scape. (Enter does not take a unit)
            stateMachine.GetState<InitiateCombatRound>().Enter(currentUnit, focusedUnit, currentAction);
        }
        else if (focusedUnit && !cursor.Location.IsMoving() && unitsInRange.Count > 1)  // Check to see if we need to move the cursor to a new targeted unit
        {


            switch (InputManager.GetMajorAxis())
            {
                case InputManager.Axis.Up:
                    // Select the target that is north, with the least amount of x-axis between you
                    validUnits = unitsInRange.FindAll(u => u.Location.y > focusedUnit.Location.y);

                    if (validUnits.Count > 0)
                    {
                        // A weight of 4 on the x distance makes sideways offset count more than
                        // vertical gap: a unit 1 column over and 1 row up scores 4+1=5, while one
                        // straight up 2 rows scores 0+4=4 and wins.
                        SelectUnit(validUnits.OrderBy(u => TileDistance(u.Location, focusedUnit.Location, 4.0f)).FirstOrDefault());
                    }
                    break;

                case InputManager.Axis.Down:
                    // Select the target that is south, with the least amount of x-axis between you
                    validUnits = unitsInRange.FindAll(u => u.Location.y < focusedUnit.Location.y);

                    if (validUnits.Count > 0)
                    {
                        SelectUnit(validUnits.OrderBy(u => TileDistance(u.Location, focusedUnit.Location, 4.0f)).FirstOrDefault());
                    }
                    break;


                case InputManager.Axis.Left:
                    // Select the target that is west, with the least amount of y-axis
                    validUnits = unitsInRange.FindAll(u => u.Location.x < focusedUnit.Location.x);

                    if (validUnits.Count > 0)
                    {
                        // A weight of 0.25 on the x distance favours targets on the same row: 2
                        // columns over with no row change scores 1, while 1 column over and 1 row
                        // off scores 1.25.
                        SelectUnit(validUnits.OrderBy(u => TileDistance(u.Location, focusedUnit.Location, 0.25f)).FirstOrDefault());
                    }
                    break;

                case InputManager.Axis.Right:
                    // Select the target that is east, with the least amount of y-axis
                    validUnits = unitsInRange.FindAll(u => u.Location.x > focusedUnit.Location.x);

                    if (validUnits.Count > 0)
                    {
                        SelectUnit(validUnits.OrderBy(u => TileDistance(u.Location, focusedUnit.Location, 0.25f)).FirstOrDefault());
                    }
                    break;
            }
        }
    }

    // Weighted squared distance between two tiles
    float TileDistance(MapTile tile1, MapTile tile2, float xWeight = 1.0f)
    {
        float dx2 = ((tile1.x - tile2.x) * (tile1.x - tile2.x));
        float dy2 = ((tile1.y - tile2.y) * (tile1.y - tile2.y));

        return dx2 * xWeight + dy2;
    }

    /// <summary>
    /// A null unit, action or target list keeps the previous value, so re-entering with nulls after
    /// cancelling back restores the earlier selection.
    /// </summary>
    public void Enter(Unit unit, UnitAction action, List<MapTile> tileRange, List<Unit> availableTargets)
    {
        base.Enter();

        if (unit)
        {
            currentUnit = unit;

            UnitWindow.Show(unit, false);
            UserInterfaceManager.Instance.UpdateLandWindow(currentUnit);
        }

        if (action)
        {
            currentAction = action;
        }

        if (availableTargets != null)
        {
            unitsInRange = availableTargets;
        }

        // This dereferences currentUnit, so the first entry must supply a unit.
        currentUnitAnimator = currentUnit.GetComponent<Animator>();

        //First, highlight all tiles in the tileRange
        Highlighter.CreateHighlights(tileRange);
        //Then, reset focus on the currently selected action and tile range.
        focusedUnit = null;

        cursor = GameplayManager.Instance.Cursor;
        // Exit unsubscribes this handler, so each Enter must be paired with an Exit or the land
        // window gets updated more than once per cursor move.
        cursor.Location.OnLocationChanged += CursorLocation_OnLocationChanged;
        if (unitsInRange.Count > 0)
        {
            cursor.Show(true);
            // The cursor is placed on the acting unit first, then glides to the first target
            // through SelectUnit.
            cursor.Location.SetLocation(currentUnit.Location);
            SelectUnit(unitsInRange[0]);       //This should always be valid if we have a query of count > 0

            SpellAction spellAction = action as SpellAction;
            if (spellAction)
            {
                cursor.SetSize(spellAction.aoeSize);
            }
        }

        if (currentUnitAnimator)
        {
            currentUnitAnimator.SetFloat("Activated", 1);
            currentUnitAnimator.SetBool("IsActiveUnit", true);
        }
    }

    public override void Exit()
    {
        base.Exit();
        
        UnitWindow.HideAll();
        Highlighter.RemoveHighlights();
        Blinker.RemoveBlinks();
        if (currentUnitAnimator)
        {
            currentUnitAnimator.SetFloat("Activated", 0);
            currentUnitAnimator.SetBool("IsActiveUnit", false);
        }

        
        cursor.Location.OnLocationChanged -= CursorLocation_OnLocationChanged;
        cursor.Show(false);
    }

    /// <summary>
    /// Clears the old blinks before marking the new target's affected units, so only one set of
    /// targets blinks at a time.
    /// </summary>
    private void SelectUnit(Unit target)
    {
        bool validAttack = true;

        //First, we should reset the focused unitsOfRange's blinks
        Blinker.RemoveBlinks();
        //Then, we assign focus to this unit as the focusedUnit
        focusedUnit = target;
        //Finally, we can determine which units are affected by the currentAction at focusedUnit's location 
        var unitsAffected = Pathfinding.GetValidTargetsForAttack(currentUnit, target, currentAction);
        if(currentAction.hostile)
        {
            Blinker.AddBlinks(unitsAffected, "IsTargetedByAttack");
        }
        else
        {
            Blinker.AddBlinks(unitsAffected, "IsTargetedByBuff");
            // Non-hostile actions show the target window in ally style.
            validAttack = false;
        }

        GameplayManager.Instance.commandChanged.Play();

        cursor.Location.MoveTo(target.Location, false, GameplayManager.Instance.selectTargetSpeed);
        currentUnit.FaceTarget(target);

        // Targeting oneself, as with defend, shows the acting unit's own window instead of a
        // target window.
        if (target != currentUnit)
        {
            UnitWindow.Show(target, false, !validAttack);
        }
        else
        {
            UnitWindow.Show(currentUnit, true);
        }
    }

    private void CursorLocation_OnLocationChanged(MapTile newLocation)
    {
        if (newLocation)
        {
            UserInterfaceManager.Instance.UpdateLandWindow(newLocation.type);
        }
    }
}
