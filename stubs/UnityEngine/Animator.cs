// Stand-in for the game engine's animation system (Animator, controllers, animation events). Not the engine
// itself: a controller holds only states, parameter transitions and timed events; nothing is animated.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    /// <summary>What a clip's event passes to the method it calls.</summary>
    public sealed class AnimationEvent
    {
        public string functionName;
        public float time;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
        public Object objectReferenceParameter;
    }

    /// <summary>The data an animator controller asset would hold: states, transitions, timed events.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            public string name;
            public float length;
            public string next;
            public int hash, shortHash;
            public readonly List<AnimationEvent> events = new List<AnimationEvent>();
        }

        internal sealed class Transition
        {
            public string parameter, to, from;
        }

        internal readonly List<State> states = new List<State>();
        internal readonly List<Transition> transitions = new List<Transition>();

        /// <summary>The first state added is the default. length &gt; 0 and next: after length seconds go to next.</summary>
        public RuntimeAnimatorController AddState(string name, float length = 0f, string next = null)
        {
            states.Add(new State
            {
                name = name, length = length, next = next,
                hash = Animator.StringToHash("Base Layer." + name), shortHash = Animator.StringToHash(name)
            });
            return this;
        }

        /// <summary>fromState null = from any state. A trigger fires it (and is used up; it re-enters even the same
        /// state); a bool true or float &gt; 0 fires it when not already in toState.</summary>
        public RuntimeAnimatorController AddTransition(string parameter, string toState, string fromState = null)
        {
            transitions.Add(new Transition { parameter = parameter, to = toState, from = fromState });
            return this;
        }

        /// <summary>When the state's time reaches time (0 = on entering), call function on every script of the
        /// animator's GameObject (with an AnimationEvent if it takes one).</summary>
        public RuntimeAnimatorController AddEvent(string state, float time, string function, int intParameter = 0,
            float floatParameter = 0f, string stringParameter = null, Object objectReferenceParameter = null)
        {
            var s = Get(state) ?? throw new ArgumentException("No state '" + state + "' in controller '" + name + "'.");
            s.events.Add(new AnimationEvent
            {
                functionName = function, time = time, intParameter = intParameter, floatParameter = floatParameter,
                stringParameter = stringParameter, objectReferenceParameter = objectReferenceParameter
            });
            return this;
        }

        internal State Get(string stateName)
        {
            foreach (var s in states)
                if (s.name == stateName) return s;
            return null;
        }
    }

    /// <summary>A controller that replaces another's clips; here it holds its own states like any controller.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        internal int hash;

        public int fullPathHash => hash;

        public bool IsName(string name) => this.name != null && (name == this.name || name == "Base Layer." + this.name);
    }

    /// <summary>Parameters, the current state and its time; ticks each frame when active and enabled.</summary>
    public class Animator : Behaviour
    {
        RuntimeAnimatorController _controller;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        string stateName;
        float stateTime;
        bool enterPending;     // the state was just entered; its time-0 events fire on the next tick

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => _controller;
            set
            {
                // As in the engine, a new controller starts again from its default parameters.
                if (value != _controller) { floats.Clear(); bools.Clear(); triggers.Clear(); }
                _controller = value;
                stateName = null;
                stateTime = 0f;
                enterPending = false;
                if (value && value.states.Count > 0) Enter(value.states[0].name, 0f);
            }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        public void SetTrigger(string name) => triggers.Add(name);

        public void ResetTrigger(string name) => triggers.Remove(name);

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;

        public void Play(string stateName, int layer, float normalizedTime)
        {
            var s = _controller ? _controller.Get(stateName) : null;
            if (_controller && s == null)
            {
                Debug.LogWarning("Animator.Play: state '" + stateName + "' could not be found.");
                return;
            }
            Enter(stateName, s != null && s.length > 0 ? normalizedTime * s.length : 0f);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            if (!_controller) return;
            foreach (var s in _controller.states)
                if (s.hash == stateNameHash || s.shortHash == stateNameHash)
                {
                    Enter(s.name, s.length > 0 ? normalizedTime * s.length : 0f);
                    return;
                }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = _controller && stateName != null ? _controller.Get(stateName) : null;
            return new AnimatorStateInfo
            {
                name = stateName,
                hash = s != null ? s.hash : stateName != null ? StringToHash("Base Layer." + stateName) : 0
            };
        }

        void Enter(string state, float startTime)
        {
            stateName = state;
            stateTime = startTime;
            enterPending = true;
        }

        bool ParameterOn(string p, bool consumeTrigger, out bool isTrigger)
        {
            isTrigger = triggers.Contains(p);
            if (isTrigger)
            {
                if (consumeTrigger) triggers.Remove(p);
                return true;
            }
            if (bools.TryGetValue(p, out var b)) return b;
            if (floats.TryGetValue(p, out var f)) return f > 0f;
            return false;
        }

        /// <summary>One frame: a parameter transition, or the state's time advancing (its events, then its next state).</summary>
        internal void Tick(float dt)
        {
            if (!_controller || _controller.states.Count == 0) return;
            if (stateName == null) Enter(_controller.states[0].name, 0f);

            bool moved = false;
            foreach (var t in _controller.transitions)
            {
                if (t.from != null && t.from != stateName) continue;
                if (!ParameterOn(t.parameter, false, out bool isTrigger)) continue;
                if (!isTrigger && t.to == stateName) continue;
                if (isTrigger) triggers.Remove(t.parameter);
                Enter(t.to, 0f);
                moved = true;
                break;
            }

            if (!moved && !enterPending)
            {
                var s = _controller.Get(stateName);
                float previous = stateTime;
                stateTime += dt;
                if (s != null)
                {
                    FireEvents(s, previous, stateTime);
                    if (stateName == s.name && !enterPending && s.length > 0f && s.next != null && stateTime >= s.length)
                        Enter(s.next, 0f);
                }
            }

            if (enterPending)
            {
                enterPending = false;
                var s = _controller.Get(stateName);
                if (s != null && stateTime <= 0f) FireEvents(s, -1f, 0f);
            }
        }

        /// <summary>Events with previous &lt; time &lt;= now, each called on every script of this GameObject.</summary>
        void FireEvents(RuntimeAnimatorController.State s, float previous, float now)
        {
            foreach (var ev in s.events.ToArray())
            {
                if (!(ev.time > previous && ev.time <= now)) continue;
                if (enterPending || destroyed || !gameObject.activeInHierarchy) return;
                bool received = false;
                foreach (var c in gameObject.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed)
                        received |= Magic.CallAnimationEvent(mb, ev);
                if (!received)
                    Debug.LogError("'" + gameObject.name + "' AnimationEvent '" + ev.functionName + "' has no receiver!");
            }
        }
    }
}
