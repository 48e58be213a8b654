// Stand-in for the engine's Playables API (UnityEngine.Playables) and ExposedReference. Not the engine itself:
// a playable is an empty handle; nothing is evaluated or played.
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
    }

    public struct ScriptPlayable<T> : IPlayable where T : class, IPlayableBehaviour, new()
    {
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return new ScriptPlayable<T>();
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable();
        }
    }

    public static class PlayableExtensions
    {
        public static void SetInputCount<U>(this U playable, int value) where U : struct, IPlayable
        {
        }
    }

    // Base of assets that make playables (timeline tracks and clips).
    public abstract class PlayableAsset : ScriptableObject
    {
    }
}
