using UnityEngine;

namespace Cinemachine.Utility
{
    /// <summary>Extension methods adding functionality to quaternions</summary>
    public static class UnityQuaternionExtensions
    {
        /// <summary>
        /// Interpolation, biased by an up vector.
        /// Assumes that qA represents a state with up, and qB represents a state
        /// without an up, so the interpolation will seek to keep the up normal
        /// </summary>
        /// <param name="qA">Quaternion with an "up"</param>
        /// <param name="qB">Quaternion without an inherent "up"</param>
        /// <param name="t">Little t, in [0,1]</param>
        /// <param name="up">The reference up that will be preserved during interpolation</param>
        /// <returns>Biased interpolation of the quaternions</returns>
        public static Quaternion SlerpWithReferenceUp(Quaternion qA, Quaternion qB, float t, Vector3 up)
        {
            // Both forward vectors are flattened onto the plane normal to up. If either is near
            // zero, that rotation looks straight along up and has no heading to keep, so plain
            // Slerp is used.
            Vector3 projA = (qA * Vector3.forward).ProjectOntoPlane(up);
            Vector3 projB = (qB * Vector3.forward).ProjectOntoPlane(up);
            if (projA.AlmostZero() || projB.AlmostZero())
                return Quaternion.Slerp(qA, qB, t);
            // quatUpright carries A's heading with the given up. Both inputs are expressed
            // relative to it so their Euler angles share one frame.
            Quaternion quatUpright = Quaternion.LookRotation(projA, up);

            // Because there is no inherent up in quatB, rotate it to be in the same space as A
            Quaternion localA = Quaternion.Inverse(quatUpright) * qA;
            Quaternion localB = Quaternion.Inverse(quatUpright) * qB;
            Vector3 eulerA = localA.eulerAngles;
            Vector3 eulerB = localB.eulerAngles;
            // LerpAngle takes the short way round each axis, so 350° to 10° at t = 0.5 gives 0°,
            // not 180°.
            localB = Quaternion.Euler(
                Mathf.LerpAngle(eulerA.x, eulerB.x, t),
                Mathf.LerpAngle(eulerA.y, eulerB.y, t),
                Mathf.LerpAngle(eulerA.z, eulerB.z, t));

            return quatUpright * localB;
        }

        /// <summary>Normalized quaternion (because Unity doesn't have it).</summary>
        /// <param name="q">The quaternion to normalize</param>
        /// <returns>normalized quaternion</returns>
        public static Quaternion Normalized(this Quaternion q)
        {
            // Normalizes the four components as one vector, so the result has length 1.
            Vector4 v = new Vector4(q.x, q.y, q.z, q.w).normalized;
            return new Quaternion(v.x, v.y, v.z, v.w);
        }

        /// <summary>Calculate the pan (around up) and tilt (around rights)
        /// rotation to align transform.forward vector with the shot direction.
        /// The rotations will be calculated relative to the worldUp vector.</summary>
        /// <param name="orient">Current orientation</param>
        /// <param name="lookAtDir">The direction to look at.  Doesn't need to be normalized.</param>
        /// <param name="worldUp">World Up, used for calibrating the tilt</param>
        /// <returns>Rotation to align the transfor.forward vector with the shot direction,
        /// relative to worldUp if given</returns>
        public static Vector2 GetCameraRotationToTarget(
            this Quaternion orient, Vector3 lookAtDir, Vector3 worldUp)
        {
            // A zero direction gives no target, so no pan or tilt is returned.
            if (lookAtDir.AlmostZero())
                return Vector2.zero;

            // Work in orient's local space, so heading and elevation come out relative to the
            // current forward.
            Quaternion relToWorld = Quaternion.Inverse(orient);
            Vector3 up = relToWorld * worldUp;
            lookAtDir = relToWorld * lookAtDir;

            // Get the horizontal direction
            float heading = 0;
            Vector3 hdg = lookAtDir.ProjectOntoPlane(up);

            // If the target lies along up, the heading stays 0 and only elevation is computed.
            if (!hdg.AlmostZero())
            {
                Vector3 horizontal = Vector3.forward.ProjectOntoPlane(up);
                // Local forward is parallel to up here, so a reference heading is taken from the
                // local down or up axis instead.
                if (horizontal.AlmostZero()) // looking down
                {
                    // Find out which way is down
                    if (Vector3.Dot(horizontal, up) > 0)
                        horizontal = Vector3.down.ProjectOntoPlane(up);
                    else
                        horizontal = Vector3.up.ProjectOntoPlane(up);
                }
                // Signed degrees around up, from the reference heading to the target's horizontal
                // direction.
                heading = horizontal.SignedAngle(hdg, up);
            }
            Quaternion targetOrient = Quaternion.AngleAxis(heading, up);

            // Now get the angle triangle formed by target, origin and the projection of target onto horizontal
            var targetInHorizontalPlane = targetOrient * Vector3.forward;
            // Tilt is measured around the right axis of the panned frame. The result is (x = tilt,
            // y = pan), the order ApplyCameraRotation reads.
            float elevation = targetInHorizontalPlane.SignedAngle(lookAtDir, targetOrient * Vector3.right);
            return new Vector2(elevation, heading);
        }

        /// <summary>Apply a pan (around up) and tilt (around rights) rotation
        /// to align transform.forward vector with a shot direction vector.</summary>
        /// <param name="orient">Current orientation</param>
        /// <param name="rot">The panTilt values to be applied</param>
        /// <param name="worldUp">Worldspace up</param>
        /// <returns>Updated orientation</returns>
        public static Quaternion ApplyCameraRotation(
            this Quaternion orient, Vector2 rot, Vector3 worldUp)
        {
            // Tilt is applied on the local side and pan around worldUp on the world side, so
            // panning never moves the tilt axis.
            Quaternion tilt = Quaternion.AngleAxis(rot.x, Vector3.right);
            return Quaternion.AngleAxis(rot.y, worldUp) * orient * tilt;
        }
    }
}
