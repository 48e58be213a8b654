// Stand-in for the Cinemachine package's cameras, brain and timeline shot/mixer. Not the package itself:
// cameras hold their settings only; nothing is rendered, blended or moved.
using UnityEngine;
using UnityEngine.Playables;

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        // The camera's name, as shown on timeline clips: its GameObject's name.
        public string Name { get { return name; } }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        // The target the camera would follow. Stored only: the stand-in does not move the camera.
        public Transform Follow { get; set; }
    }

    // The component a Cinemachine track is bound to. Nothing to do here.
    public class CinemachineBrain : MonoBehaviour
    {
    }
}

namespace Cinemachine.Timeline
{
    // A clip on a Cinemachine track: the virtual camera to show while the clip is in range.
    public sealed class CinemachineShot : PlayableAsset
    {
        public ExposedReference<CinemachineVirtualCameraBase> VirtualCamera;
    }

    // The track's mixer. It would choose the camera of the active clip; nothing plays here, so it is empty.
    public sealed class CinemachineMixer : PlayableBehaviour
    {
    }
}
