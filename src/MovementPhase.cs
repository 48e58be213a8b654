using UnityEngine;
using System.Collections.Generic;

//Condition for entering: A unit is ready for activation
//Function: Allow the unit to be moved around on tiles
//Conditions for leaving:
//  The submit button is pressed on a location not occupied by another unit (leads to Unit Command Step)
//  The cancel button is pressed (leads to Cursor Inspection)

public class MovementPhase : GameState
{

    /// <summary>
    /// Tiles the unit may reach, worked out once in Enter from initialUnitPosition.
    /// </summary>
    List<MapTile> movementRange = new List<MapTile>();
    Unit currentUnit;
    MapTile initialUnitPosition;
    bool cancellingMove = false;

    Location unitMover;
    Animator unitAnimator;

    //Stuff needed for cursor stuff in this state

    Cursor cursor;

    public MovementPhase(StateMachine<GameState> parent) : base(parent)
    {

    }

    public override void Tick()
    {

        // Submit is only accepted when no other unit stands on the unit's current tile.
        if (Input.GetButtonDown("Submit") && !unitMover.location.GetUnit(currentUnit))
        {

            //Submission
            stateMachine.GetState<UnitCommandPhase>().Enter(currentUnit);
            return;

        }
        else if (Input.GetButtonDown("Cancel"))
        {

            //Cancellation - Move the unit back to their starting state and enter the Cursor Inspection state.
            unitMover.DoStepSound = false;
            // Sends the unit back to its start tile at speed 3 with step sounds off; the state
            // change waits until the walk has finished.
            unitMover.NavigateTo(initialUnitPosition, true, 3f);
            cancellingMove = true;

        }

       // While the cancel walk is still going neither branch runs, so the arrows cannot move the
       // unit and step sounds stay off.
       if (cancellingMove && !unitMover.IsMoving())
       {

            //Entering cursor inspection when finished with cancelling; piggybacking back onto the Cursor Inspection Phase state.
            stateMachine.GetState<CursorInspection>().Enter(currentUnit);

       } else if (!cancellingMove)
       {

            unitMover.DoStepSound = true;

            switch (InputManager.GetMajorAxis())
            {

                case InputManager.Axis.Up:

                    // The unit only turns to face a direction while it is standing still, so held
                    // input does not restart the facing mid-step.
                    if (!unitMover.IsMoving())
                    {
                        unitAnimator.SetTrigger("FaceUp");
                    }

                    // A step is only taken onto a tile in the precomputed range, so the unit
                    // cannot leave it one tile at a time.
                    if (movementRange.Contains(unitMover.location.Up))
                    {
                        unitMover.MoveTo(unitMover.location.Up, false);
                    }
                    
                    break;
                case InputManager.Axis.Down:

                    if (!unitMover.IsMoving())
                    {
                        unitAnimator.SetTrigger("FaceDown");
                    }

                    if (movementRange.Contains(unitMover.location.Down))
                    {
                        unitMover.MoveTo(unitMover.location.Down, false);
                    }

                    break;
                case InputManager.Axis.Left:

                    if (!unitMover.IsMoving())
                    {
                        unitAnimator.SetTrigger("FaceLeft");
                    }

                    if (movementRange.Contains(unitMover.location.Left))
                    {
                        unitMover.MoveTo(unitMover.location.Left, false);
                    }

                    break;
                case InputManager.Axis.Right:


                    if (!unitMover.IsMoving())
                    {
                        unitAnimator.SetTrigger("FaceRight");
                    }

                    if (movementRange.Contains(unitMover.location.Right))
                    {
                        unitMover.MoveTo(unitMover.location.Right, false);
                    }

                    break;
            }

        }
    }

    public void Enter(Unit unit)
    {

        //Set up variables & start up visuals
        base.Enter();

        cursor = Singleton<GameplayManager>.Instance.Cursor;

        // A null unit re-enters with the previous unit and start tile, so the range is still
        // measured from where the turn began.
        if(unit != null)
        {
            currentUnit = unit;
        }

        unitMover = currentUnit.GetComponent<Location>();
        unitAnimator = currentUnit.GetComponent<Animator>();
        // Subscribed on every Enter and removed in Exit; the two must stay paired or the handler
        // runs more than once.
        unitMover.OnLocationChanged += UnitMover_OnLocationChanged;

        if (unit != null)
        {
            initialUnitPosition = unitMover.location;
        }

        movementRange = Pathfinding.GetMovementTiles(currentUnit, initialUnitPosition);

        Singleton<CameraManager>.Instance.SetTracking(unitMover.transform);

        UnitWindow.Show(currentUnit);

        cancellingMove = false;

        if (unitAnimator)
        {
            unitAnimator.SetFloat("Activated", 1);
        }

        Highlighter.CreateHighlights(movementRange);

    }

    private void UnitMover_OnLocationChanged(MapTile newLocation)
    {
        Singleton<UserInterfaceManager>.Instance.UpdateLandWindow(currentUnit);
    }

    public override void Exit()
    {

        base.Exit();

        if (unitAnimator)
        {
            unitAnimator.SetFloat("Activated", 0);
            // Resets the unit to facing down and inactive whenever the state is left, either way.
            unitAnimator.SetTrigger("FaceDown");
        }

        cursor.Show(false);
        unitMover.OnLocationChanged -= UnitMover_OnLocationChanged;

        UnitWindow.HideAll();

        Highlighter.RemoveHighlights();

    }

}
