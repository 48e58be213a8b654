/*
 * Shows what the AI is about to do before combat starts. The cursor appears on the acting unit,
 * pauses, glides to the target, and then the units the action will hit blink. Tick steps through
 * Phase using timestamps, and the last phase hands off to InitiateCombatRound. Enter subscribes to
 * the cursor's location changes and highlights the action's range; Exit removes the highlights,
 * blinks, subscription and cursor.
 */
using UnityEngine;

public class AiShowIntent : GameState
{
    /// <summary>
    /// The else-if chain in Tick allows only one phase change per call.
    /// </summary>
    enum Phase
    {
        Started,
        CursorPlaced,
        CursorMoving,
        CursorArrived
    };

    float PHASE_DELAY = 0.5f;
    float Phase_Delay_Multiplier = 1.0f;
    Cursor cursor;
    Unit unit;
    PossibleMove action;
    Animator anim;
    float lastPhaseStart;
    Phase phase;

    public AiShowIntent(StateMachine<GameState> parent) : base(parent)
    {
    }

    public void Enter(Unit unit, PossibleMove action)
    {
        base.Enter();

        cursor = GameplayManager.Instance.Cursor;
        cursor.Location.OnLocationChanged += CursorLocation_OnLocationChanged;
        this.unit = unit;
        this.action = action;

        anim = unit.GetComponent<Animator>();

        Phase_Delay_Multiplier = 1.0f;
        if (action.DesiredAction == unit.GetClass().defendAction)
        {
            // Defending shortens the first pause to a quarter, for this Enter only.
            Phase_Delay_Multiplier = 0.25f;
        }

        this.lastPhaseStart = Time.time;
        this.phase = Phase.Started;

        // The range is taken from the unit's tile after AiDoMove has moved it there.
        Highlighter.CreateHighlights(Pathfinding.GetTargetRange(unit.Location, action.DesiredAction.minRange, action.DesiredAction.maxRange));
    }


    public override void Tick()
    {
        if (this.phase == Phase.Started)
        {
            this.phase = Phase.CursorPlaced;
            cursor.Location.SetLocation(unit.Location);
            cursor.Show(true);
            lastPhaseStart = Time.time;
        }
        else if (this.phase == Phase.CursorPlaced && Time.time - lastPhaseStart > PHASE_DELAY * Phase_Delay_Multiplier / TimeManipulationManager.Factor)
        {
            // Reached after PHASE_DELAY times the multiplier, divided by the time factor. At
            // factor 1 a defend action waits 0.125 s and any other action 0.5 s; the final pause
            // ignores the multiplier.
            this.phase = Phase.CursorMoving;

            unit.FaceTarget(action.Target);

            cursor.Location.MoveTo(action.Target.Location);
            lastPhaseStart = Time.time;
        }
        else if (this.phase == Phase.CursorMoving && !cursor.Location.IsMoving())
        {
            // Reached only once the cursor's own movement has ended, so this phase runs on no
            // timer.
            this.phase = Phase.CursorArrived;
            this.lastPhaseStart = Time.time;

            // Blinks every unit the action would affect, tagged as an attack or a buff according
            // to whether the action is hostile.
            Blinker.AddBlinks(Pathfinding.GetValidTargetsForAttack(unit, action.Target, action.DesiredAction), action.DesiredAction.hostile ? "IsTargetedByAttack" : "IsTargetedByBuff");
        }
        else if (this.phase == Phase.CursorArrived && Time.time - lastPhaseStart > PHASE_DELAY / TimeManipulationManager.Factor)
        {
            stateMachine.GetState<InitiateCombatRound>().Enter(unit, action.Target, action.DesiredAction);
        }
    }

    public override void Exit()
    {
        base.Exit();
        Highlighter.RemoveHighlights();
        Blinker.RemoveBlinks();

        if (anim)
        {
            anim.SetTrigger("FaceDown");
        }

        cursor.Location.OnLocationChanged -= CursorLocation_OnLocationChanged;
        cursor.Show(false);
    }

    void CursorLocation_OnLocationChanged(MapTile newLocation)
    {
        if (newLocation)
        {
            UserInterfaceManager.Instance.UpdateLandWindow(newLocation.type);
        }

        // Reads the cursor's current tile rather than newLocation, and leaves the unit window
        // unchanged when the tile is empty.
        Unit theUnit = cursor.Location.location.GetUnit();
        if (theUnit)
        {
            UnitWindow.Show(theUnit, false);
        }
    }

    void FaceTarget(Unit u)
    {
        if (!anim)
        {
            return;
        }

        float xDist = u.Location.x - unit.Location.x;
        float yDist = u.Location.y - unit.Location.y;

        if (Mathf.Abs(xDist) >= Mathf.Abs(yDist))
        {
            if (xDist < 0)
            {
                anim.SetTrigger("FaceLeft");
            }
            else if (xDist > 0)
            {
                anim.SetTrigger("FaceRight");
            }
        }
        else 
        {
            if (yDist < 0)
            {
                anim.SetTrigger("FaceDown");
            }
            else if (yDist > 0)
            {
                anim.SetTrigger("FaceUp");
            }
        }
    }
}
