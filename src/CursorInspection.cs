/*
 * Lets the player roam the map cursor freely while the unit windows and the land window follow it.
 * Submit on a unit opens ViewStatus, Cancel sends the cursor back to the current unit and returns
 * to MovementPhase, and the major input axis steps the cursor one tile. Enter and Exit add and
 * remove the location-change subscription as a pair.
 */
using UnityEngine;

public class CursorInspection : GameState
{
    Unit currentUnit;
    MapTile lastTile;
    Cursor cursor;
    UnitWindow unitWindow;

    public CursorInspection(StateMachine<GameState> parent) : base(parent)
    {
    }

    public override void Tick()
    {
        // Each state change returns at once, so no further input is handled in the same Tick.
        if (Input.GetButtonDown("Submit"))
        {
            Unit unitAtCursor = cursor.Location.location.GetUnit();
            if (unitAtCursor)
            {
                GameplayManager.Instance.commandSubmitted.Play();
                stateMachine.GetState<ViewStatus>().Enter(unitAtCursor);
                return;
            }
            else
            {
                Debug.Log("Showing generic nothing selected menu");
            }
        }

        if (Input.GetButtonDown("Cancel"))
        {
            Location unitLocation = currentUnit.GetComponent<Location>();

            cursor.Location.MoveTo(unitLocation.location);
            
            this.stateMachine.GetState<MovementPhase>().Enter(null);
            return;
        }
        // The cursor moves only when that neighbour tile exists, so it stops at the map edges.
        switch (InputManager.GetMajorAxis())
        {
            case InputManager.Axis.Up:
                if (cursor.Location.location.Up)
                {
                    cursor.Location.MoveTo(cursor.Location.location.Up);
                }
                break;
            case InputManager.Axis.Down:
                if (cursor.Location.location.Down)
                {
                    cursor.Location.MoveTo(cursor.Location.location.Down);
                }
                break;
            case InputManager.Axis.Left:
                if (cursor.Location.location.Left)
                {
                    cursor.Location.MoveTo(cursor.Location.location.Left);
                }
                break;
            case InputManager.Axis.Right:
                if (cursor.Location.location.Right)
                {
                    cursor.Location.MoveTo(cursor.Location.location.Right);
                }
                break;
        }
    }

    public void Cursor_OnLocationChange(MapTile newLocation)
    {
        UserInterfaceManager.Instance.UpdateLandWindow(newLocation.type);

        Unit theUnit = newLocation.GetUnit();
        if (theUnit)
        {
            UnitWindow.Show(theUnit);
        }
        else
        {
            UnitWindow.HideAll();
        }

    }

    public void Enter(Unit unit)
    {
        base.Enter();

        // A null unit keeps the unit from an earlier Enter and leaves the cursor where it is, so
        // re-entering resumes inspection around the same unit.
        if (unit != null)
        {
            currentUnit = unit;
        }

        cursor = GameplayManager.Instance.Cursor;
        Location unitLocation = currentUnit.GetComponent<Location>();

        if (unit)
        {
            cursor.Location.SetLocation(unitLocation.location);
        }

        CameraManager.Instance.SetTracking(cursor.Location.transform);

        cursor.Show(true);
        // Exit removes this handler. Without that pairing, each Enter would add another handler
        // and the windows would update more than once per move.
        cursor.Location.OnLocationChanged += Cursor_OnLocationChange;
    }

    public override void Exit()
    {
        base.Exit();
        cursor.Location.OnLocationChanged -= Cursor_OnLocationChange;
        cursor.Show(false);
    }
}
