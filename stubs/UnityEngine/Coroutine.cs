// Stand-in for the game engine's coroutines (Coroutine, YieldInstruction, WaitForSeconds). Not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>Resumes the coroutine once Time.time has advanced by the seconds.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine; yield it to wait until it has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int readyFrame;           // resume no earlier than this frame
        internal double readyTime;         // nor before this time (WaitForSeconds)
        internal Coroutine waitingOn;      // a nested coroutine being waited for
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine() { }
    }
}

namespace StandIn
{
    /// <summary>Runs coroutines: null/any value = next frame, WaitForSeconds, Coroutine (waits for it), IEnumerator (nested).</summary>
    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner._gameObject.IsLive || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            running.Add(c);
            Step(c);
            return c;
        }

        /// <summary>Ends the coroutine and the nested coroutine it is waiting on. A coroutine that was waiting
        /// for a stopped one goes on at the next frame (it does not hang).</summary>
        internal static void Stop(Coroutine c)
        {
            var stopped = new List<Coroutine>();
            while (c != null && !c.done)
            {
                var inner = c.waitingOn;
                c.done = true;
                c.waitingOn = null;
                stopped.Add(c);
                c = inner;
            }
            foreach (var s in stopped)
            {
                foreach (var w in s.waiters)
                    if (!w.done && w.waitingOn == s)
                    {
                        w.waitingOn = null;
                        w.readyFrame = World.frame + 1;
                    }
                s.waiters.Clear();
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running.ToArray())
                if (c.owner == (object)owner) Stop(c);
        }

        internal static void Clear() => running.Clear();

        internal static void Tick()
        {
            running.RemoveAll(c => c.done);
            foreach (var c in running.ToArray())
            {
                if (c.done || c.waitingOn != null) continue;
                if (World.frame < c.readyFrame || World.time + 1e-6 < c.readyTime) continue;
                Step(c);
            }
            running.RemoveAll(c => c.done);
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Magic.Report(e); Finish(c); return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var value = top.Current;
                c.readyFrame = World.frame + 1;
                c.readyTime = 0;
                switch (value)
                {
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    case WaitForSeconds w:
                        c.readyTime = World.time + w.seconds;
                        return;
                    case Coroutine other:
                        if (!other.done)
                        {
                            c.waitingOn = other;
                            other.waiters.Add(c);
                        }
                        return;
                    default:
                        return;
                }
            }
        }

        /// <summary>Ends it; whoever waited on it resumes at once.</summary>
        static void Finish(Coroutine c)
        {
            c.done = true;
            var waiters = c.waiters.ToArray();
            c.waiters.Clear();
            foreach (var w in waiters)
                if (!w.done && w.waitingOn == c)
                {
                    w.waitingOn = null;
                    Step(w);
                }
        }
    }
}
