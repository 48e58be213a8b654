// Stand-in for the Cinemachine package's vector helpers (Cinemachine.Utility). Not the package itself: the three
// helpers the copied quaternion extensions call, written with plain vector math.
using UnityEngine;

namespace Cinemachine.Utility
{
    public static class UnityVectorExtensions
    {
        // Below this length a vector counts as zero.
        const float Epsilon = 0.0001f;

        public static bool AlmostZero(this Vector3 v)
        {
            return Vector3.Dot(v, v) < Epsilon * Epsilon;
        }

        // The vector with its component along planeNormal removed (planeNormal need not be unit length).
        public static Vector3 ProjectOntoPlane(this Vector3 vector, Vector3 planeNormal)
        {
            float nn = Vector3.Dot(planeNormal, planeNormal);
            if (nn < Epsilon * Epsilon)
                return vector;
            float k = Vector3.Dot(vector, planeNormal) / nn;
            return new Vector3(vector.x - planeNormal.x * k, vector.y - planeNormal.y * k, vector.z - planeNormal.z * k);
        }

        // Degrees from v1 to v2, in [-180, 180]: positive when cross(v1, v2) points along up, the same sense as
        // Quaternion.AngleAxis(angle, up) * v1. 0 when either vector is almost zero.
        public static float SignedAngle(this Vector3 v1, Vector3 v2, Vector3 up)
        {
            if (v1.AlmostZero() || v2.AlmostZero())
                return 0f;
            Vector3 a = v1.normalized;
            Vector3 b = v2.normalized;
            float dot = Mathf.Clamp(Vector3.Dot(a, b), -1f, 1f);
            float angle = (float)(System.Math.Acos(dot) * (180.0 / System.Math.PI));
            Vector3 cross = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
            if (Vector3.Dot(cross, up) < 0f)
                angle = -angle;
            return angle;
        }
    }
}
