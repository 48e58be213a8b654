using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Cinemachine.Timeline
{
    /// <summary>
    /// Carries only the virtual camera for its clip and has no logic of its own.
    /// </summary>
    internal sealed class CinemachineShotPlayable : PlayableBehaviour
    {
        /// <summary>
        /// This is the virtual camera to display when the clip is in range.
        /// </summary>
        public CinemachineVirtualCameraBase VirtualCamera;
    }
}
