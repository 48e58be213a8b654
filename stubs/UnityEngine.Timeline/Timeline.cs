// Stand-in for the Timeline package (UnityEngine.Timeline). Not the package itself: a track has no clips (none
// can be added) and makes no mixer; its attributes take their arguments and keep none; nothing is played.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
        public enum MediaType
        {
            Script
        }
    }

    public class TimelineClip
    {
        public Object asset;
        public string displayName;
    }

    public abstract class TrackAsset : PlayableAsset
    {
        readonly List<TimelineClip> clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips()
        {
            return clips;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return default(Playable);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public TrackBindingTypeAttribute(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackMediaType : Attribute
    {
        public TrackMediaType(TimelineAsset.MediaType mediaType) { }
    }
}
