using System;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

namespace Cinemachine.Timeline
{
    /// <summary>
    /// A Cinemachine track.  Clips on this track switch the active virtual camera to 
    /// the one specified in the clip.
    /// A Cinemachine Brain must be bound to this track.
    /// </summary>
    [Serializable]
    [TrackColor(0.53f, 0.0f, 0.08f)]
    [TrackBindingType(typeof(CinemachineBrain))]
    [TrackClipType(typeof(CinemachineShot))]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
    public class CinemachineTrack : TrackAsset
    {
        /// <summary>
        /// Creates the root of runtime instance of the track.
        /// </summary>
        /// <param name="graph">The <see cref="PlayableGraph"/> that will own the <see cref="Playable"/>.</param>
        /// <param name="go">The <see cref="GameObject"/> that the playable are to be bound to.</param>
        /// <param name="inputCount">The number of inputs on the output playable.</param>
        /// <returns>The mixer playable at the root of the playable subgraph for this track. The playable must have <paramref name="inputCount"/> number of inputs.</returns>
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            // Patch the displayName of all clips
            var clips = GetClips();
            // Each clip is renamed after its resolved camera so the timeline shows camera names. A
            // clip whose camera does not resolve keeps its current name.
            foreach (var clip in clips)
            {
                var shot = clip.asset as CinemachineShot;
                // The exposed reference is resolved through the graph's resolver, because the
                // scene binding belongs to the playing director, not to the asset.
                var vcam = shot.VirtualCamera.Resolve(graph.GetResolver());
                if (vcam != null)
                    clip.displayName = vcam.Name;
            }

            // The mixer is created with no inputs and then sized to inputCount, as this override's
            // contract requires.
            var mixer = ScriptPlayable<CinemachineMixer>.Create(graph, 0);
            mixer.SetInputCount(inputCount);
            return mixer;
        }
    }
}
