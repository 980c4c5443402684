// Stand-in for the Unity engine's math types (Vector3), written for this project.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// A 3D vector in the engine's left-handed frame: x right, y up, z forward.
    /// </summary>
    public struct Vector3
    {
        // Below this length a vector counts as zero (normalized gives zero, == compares with it).
        private const float Epsilon = 1e-5f;

        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            this.z = 0f;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 up
        {
            get { return new Vector3(0f, 1f, 0f); }
        }

        public static Vector3 forward
        {
            get { return new Vector3(0f, 0f, 1f); }
        }

        // Not called by the scripts; for this stand-in's own use.
        internal static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        internal static Vector3 right
        {
            get { return new Vector3(1f, 0f, 0f); }
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt((double)x * x + (double)y * y + (double)z * z); }
        }

        /// <summary>
        /// This vector scaled to length 1, or the zero vector when it is too short to have a
        /// direction.
        /// </summary>
        public Vector3 normalized
        {
            get
            {
                float length = magnitude;
                if (length > Epsilon)
                {
                    return this / length;
                }
                return zero;
            }
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        /// <summary>
        /// Linear interpolation between two points; t is clamped to 0..1.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(
                a.x + (b.x - a.x) * t,
                a.y + (b.y - a.y) * t,
                a.z + (b.z - a.z) * t);
        }

        /// <summary>
        /// Spherical interpolation treating both vectors as directions: the direction turns from
        /// that of a to that of b by the fraction t of the angle between them, and the length is
        /// interpolated linearly between the two lengths. t is clamped to 0..1.
        /// </summary>
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            double lengthA = a.magnitude;
            double lengthB = b.magnitude;
            if (lengthA < Epsilon || lengthB < Epsilon)
            {
                // A zero vector has no direction to turn from or to.
                return Lerp(a, b, t);
            }

            double ax = a.x / lengthA, ay = a.y / lengthA, az = a.z / lengthA;
            double bx = b.x / lengthB, by = b.y / lengthB, bz = b.z / lengthB;
            double cos = ax * bx + ay * by + az * bz;
            if (cos > 1.0)
            {
                cos = 1.0;
            }
            else if (cos < -1.0)
            {
                cos = -1.0;
            }
            double angle = Math.Acos(cos);

            // Unit vector perpendicular to a's direction, in the plane of a and b, pointing to b.
            double px = bx - ax * cos, py = by - ay * cos, pz = bz - az * cos;
            double perpLength = Math.Sqrt(px * px + py * py + pz * pz);
            if (perpLength < 1e-7)
            {
                if (cos > 0.0)
                {
                    // Same direction: only the length changes.
                    double sameLength = lengthA + (lengthB - lengthA) * t;
                    return new Vector3((float)(ax * sameLength), (float)(ay * sameLength), (float)(az * sameLength));
                }
                // Opposite directions: any perpendicular axis gives a half turn; pick one.
                Vector3 axis = Cross(new Vector3((float)ax, (float)ay, (float)az), new Vector3(1f, 0f, 0f));
                if (axis.sqrMagnitude < 1e-6f)
                {
                    axis = Cross(new Vector3((float)ax, (float)ay, (float)az), new Vector3(0f, 1f, 0f));
                }
                axis = axis.normalized;
                px = axis.x;
                py = axis.y;
                pz = axis.z;
            }
            else
            {
                px /= perpLength;
                py /= perpLength;
                pz /= perpLength;
            }

            double turned = angle * t;
            double c = Math.Cos(turned);
            double s = Math.Sin(turned);
            double length = lengthA + (lengthB - lengthA) * t;
            return new Vector3(
                (float)((ax * c + px * s) * length),
                (float)((ay * c + py * s) * length),
                (float)((az * c + pz * s) * length));
        }

        // Helpers for this stand-in's own math (not part of the scripts' API).
        internal static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        internal static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(
                a.y * b.z - a.z * b.y,
                a.z * b.x - a.x * b.z,
                a.x * b.y - a.y * b.x);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        /// <summary>
        /// True when the vectors are closer than 1e-5, allowing for floating point error.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return (a - b).sqrMagnitude < Epsilon * Epsilon;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Exact component-wise equality (unlike ==, which tolerates a tiny difference).
        /// </summary>
        public override bool Equals(object other)
        {
            if (!(other is Vector3))
            {
                return false;
            }
            Vector3 v = (Vector3)other;
            return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }
}
