// Stand-in for the engine's Playables API (UnityEngine.Playables) and ExposedReference. Not the engine itself:
// a playable is only a behaviour and an input count; nothing is evaluated or played.
using System;

namespace UnityEngine
{
    // What resolves exposed references; a graph without a playing director has none.
    public interface IExposedPropertyTable
    {
    }

    // A reference from an asset to a scene object. Resolve gives the default value (nothing is bound here).
    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            return defaultValue as T;
        }
    }
}

namespace UnityEngine.Playables
{
    public interface IPlayableBehaviour
    {
    }

    public abstract class PlayableBehaviour : IPlayableBehaviour
    {
    }

    public interface IPlayable
    {
        internal PlayableNode Node { get; }
    }

    // The state a playable handle points at, shared by its copies.
    internal sealed class PlayableNode
    {
        public IPlayableBehaviour behaviour;
        public int inputCount;
    }

    public struct PlayableGraph
    {
        public IExposedPropertyTable GetResolver()
        {
            return null;
        }
    }

    public struct Playable : IPlayable
    {
        internal PlayableNode node;
        PlayableNode IPlayable.Node { get { return node; } }
    }

    public struct ScriptPlayable<T> : IPlayable where T : class, IPlayableBehaviour, new()
    {
        internal PlayableNode node;
        PlayableNode IPlayable.Node { get { return node; } }

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            var n = new PlayableNode();
            n.behaviour = new T();
            n.inputCount = inputCount;
            return new ScriptPlayable<T> { node = n };
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable { node = playable.node };
        }
    }

    public static class PlayableExtensions
    {
        public static void SetInputCount<U>(this U playable, int value) where U : struct, IPlayable
        {
            PlayableNode n = playable.Node;
            if (n != null) n.inputCount = value;
        }
    }

    // Base of assets that make playables (timeline tracks and clips).
    public abstract class PlayableAsset : ScriptableObject
    {
    }
}
