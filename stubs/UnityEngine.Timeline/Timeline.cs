// Stand-in for the Timeline package (UnityEngine.Timeline). Not the package itself: tracks hold clips; nothing
// is played.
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
        public readonly Color color;
        public TrackColorAttribute(float r, float g, float b) { color = new Color(r, g, b); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;
        public TrackBindingTypeAttribute(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public TrackClipTypeAttribute(Type clipClass) { inspectedType = clipClass; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackMediaType : Attribute
    {
        public readonly TimelineAsset.MediaType mediaType;
        public TrackMediaType(TimelineAsset.MediaType mediaType) { this.mediaType = mediaType; }
    }
}
