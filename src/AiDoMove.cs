/*
 * Walks an AI unit to the tile chosen for it, with the camera following, the movement tiles
 * highlighted and an optional bark. Tick waits until the unit stops and a short delay has passed,
 * then hands the move to AiShowIntent, or to NextTurn when there is no target. Exit undoes the
 * animation flag, highlights, step sound and land-window subscription that Enter set up.
 */
using UnityEngine;

public class AiDoMove : GameState
{
    PossibleMove action;
    Unit unit;
    Location mover;
    Animator anim;
    float moveStartTime;

    public AiDoMove(StateMachine<GameState> parent) : base(parent)
    {
    }
    
    public void Enter(Unit unit, PossibleMove action)
    {
        base.Enter();

        this.action = action;
        this.unit = unit;
        this.mover = unit.GetComponent<Location>();
        this.anim = unit.GetComponent<Animator>();

        CameraManager.Instance.SetTracking(mover.transform);

        if (anim)
        {
            anim.SetFloat("Activated", 1.0f);
        }

        // Updates the land window on each tile stepped on. Exit removes this handler, so handlers
        // don't stack across turns.
        mover.OnLocationChanged += Mover_OnLocationChanged;
        Highlighter.CreateHighlights(Pathfinding.GetMovementTiles(unit));

        mover.DoStepSound = true;

        if (action.desiredBark != BarkActionType.None)
        {
            UserInterfaceManager.Instance.SayNoWait(unit, action.desiredBark, action.Target.displayName, unit.CurrentHP / unit.GetStat(StatType.HP), action.Target.CurrentHP / action.Target.GetStat(StatType.HP));
        }

        mover.NavigateTo(action.Destination);
        this.moveStartTime = Time.time;
    }

    void Mover_OnLocationChanged(MapTile newLocation)
    {
        UserInterfaceManager.Instance.UpdateLandWindow(newLocation.type);
    }

    public override void Tick()
    {
        if (!mover)
        {
            return;
        }

        // The delay shrinks as the time factor grows: at factor 2 the 0.5 s minimum becomes 0.25
        // s, counted from the NavigateTo call.
        if (!mover.IsMoving() && Time.time - this.moveStartTime > 0.5f / TimeManipulationManager.Factor)
        {
            if (action.Target != null)
            {
                stateMachine.GetState<AiShowIntent>().Enter(unit, action);
            }
            else
            {
                Debug.LogWarning(unit.displayName + " had no target for action, skipping rest of turn.");               
                stateMachine.GetState<NextTurn>().Enter(null);
            }
        }
    }

    public override void Exit()
    {
        base.Exit();

        if (anim)
        {
            anim.SetFloat("Activated", 0.0f);
            anim.SetTrigger("FaceDown");
        }

        Highlighter.RemoveHighlights();

        mover.DoStepSound = false;
        mover.OnLocationChanged -= Mover_OnLocationChanged;
    }
}
