/*
 * Generic state machine that keeps one lazily created instance per state type, ticks the current
 * state, and remembers the state before it. States are built by reflection with this machine as
 * their constructor argument. The same instance is reused on later switches.
 */
using System;
using System.Collections.Generic;

public class StateMachine<S> where S : GameState
{
    public S currentState = null;
    public S previousState = null;
    private Dictionary<Type, S> stateCache = new Dictionary<Type, S>();

    public StateMachine()
    {

    }

    public void Tick()
    {
        if (currentState != null)
        {
            currentState.Tick();
        }
    }

    public void ClearState()
    {
        if (currentState != null)
        {
            currentState.Exit();
        }
        previousState = null;
        currentState = null;
    }

    public T GetState<T>() where T : S
    {
        Type stateType = typeof(T);
        S state = GetState(stateType);

        return state as T;
    }

    public S GetState(Type stateType)
    {

        if (!stateCache.ContainsKey(stateType))
        {
            // The state type needs a constructor that takes this machine. A type that doesn't
            // derive from S gives null here, and the check below then throws.
            stateCache[stateType] = Activator.CreateInstance(stateType, this) as S;
            if (stateCache[stateType] == null)
            {
                throw new ArgumentException("Could not create state " + stateType);
            }
        }
        return stateCache[stateType];
    }

    public void RemoveState<T>() where T : S
    {
        Type stateType = typeof(T);
        // The dictionary indexer throws if this type was never cached.
        if (currentState == stateCache[stateType])
        {
            currentState.Exit();
        }
        stateCache.Remove(stateType);
    }

    public void SetState<T>() where T : S
    {
        if (currentState != null)
        {
            // Switching states doesn't call Exit on the old state; only ClearState and RemoveState
            // do.
            previousState = currentState;
        }
        currentState = this.GetState<T>();
    }

    public void SetState(Type stateType)
    {
        if (currentState != null)
        {
            previousState = currentState;
        }
        currentState = GetState(stateType);
    }
}
