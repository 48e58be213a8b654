/// <summary>
/// Base for states of a StateMachine: Enter passes this state's type to SetState, then calls Exit
/// on previousState if set; subclasses supply Tick.
/// </summary>
public abstract class GameState
{
    protected StateMachine<GameState> stateMachine;

    public abstract void Tick();

    public GameState(StateMachine<GameState> parent)
    {
        this.stateMachine = parent;
    }

    public virtual void Enter()
    {
        stateMachine.SetState(this.GetType());
        if (stateMachine.previousState != null)
        {
            stateMachine.previousState.Exit();
        }
    }

    public virtual void Exit()
    {

    }
}
