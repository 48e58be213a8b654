/*
 * Moves a Cinemachine virtual camera by repositioning a separate target object that the camera
 * follows. Awake creates that target level with the camera and sets it as Follow. Update copies a
 * tracked transform onto the target each frame and stores the camera position for IsMoving.
 * SetLocation snaps the camera itself, while MoveToLocation moves the target so the camera travels
 * there; both end any tracking that SetTracking started.
 */
using Cinemachine;
using UnityEngine;

public class CameraManager : Singleton<CameraManager>
{
    public CinemachineVirtualCamera virtualTrackingCamera;
    private Transform cameraTarget;
    private Transform objectToTrack;
    private Vector3 lastPosition;

    protected CameraManager()
    {
    }

    // Use this for initialization
    void Awake()
    {
        if (!virtualTrackingCamera)
        {
            Debug.LogError("Virtual Camera not set on CameraManager");
        }
        cameraTarget = new GameObject("CameraTracker").transform;
        // The target takes the camera's x and z but keeps its own height, so following only shifts
        // the camera across the ground plane.
        cameraTarget.position = new Vector3(virtualTrackingCamera.transform.position.x, cameraTarget.position.y,
                                            virtualTrackingCamera.transform.position.z);
        virtualTrackingCamera.Follow = cameraTarget;
    }

    // Update is called once per frame
    void Update()
    {
        if (objectToTrack)
        {
            cameraTarget.position = objectToTrack.position;
        }
        // Saved after the target update so IsMoving can compare against it; Unity's Vector3 !=
        // treats very tiny differences as equal.
        lastPosition = virtualTrackingCamera.transform.position;
    }

    public void SetLocation(Transform trans)
    {
        objectToTrack = null;
        // Keeps the camera's current height and copies only x and z.
        virtualTrackingCamera.transform.position = new Vector3(trans.position.x,
                                                               virtualTrackingCamera.transform.position.y,
                                                               trans.position.z);
    }

    public void MoveToLocation(Transform trans)
    {
        objectToTrack = null;
        cameraTarget.position = trans.position;
    }

    public void SetTracking(Transform trans)
    {
        objectToTrack = trans;
    }

    public bool IsMoving()
    {
        return virtualTrackingCamera.transform.position != lastPosition;
    }

}
