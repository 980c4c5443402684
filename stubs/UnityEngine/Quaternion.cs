// Stand-in for the Unity engine's math types (Quaternion), written for this project.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// A rotation stored as a quaternion (x, y, z, w). Rotations follow the engine's
    /// left-handed frame (x right, y up, z forward): a positive angle about y turns forward
    /// towards right, and a positive angle about x turns forward towards down.
    /// </summary>
    public struct Quaternion
    {
        private const double DegToRad = Math.PI / 180.0;
        private const double RadToDeg = 180.0 / Math.PI;

        public float x;
        public float y;
        public float z;
        public float w;

        // Not called by the scripts; for this stand-in's own use.
        internal Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        private Quaternion(double x, double y, double z, double w)
        {
            this.x = (float)x;
            this.y = (float)y;
            this.z = (float)z;
            this.w = (float)w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        /// <summary>
        /// The rotation as Euler angles in degrees, each in 0..360, such that
        /// Euler(eulerAngles) gives the same rotation. At gimbal lock (x at 90 or 270) z is 0.
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                double qx = x, qy = y, qz = z, qw = w;
                double n = qx * qx + qy * qy + qz * qz + qw * qw;
                if (n < 1e-20)
                {
                    return Vector3.zero;
                }
                double s = 2.0 / n;

                // Rotation matrix entries needed for R = Ry(Y) * Rx(X) * Rz(Z):
                // m12 = -sin X, m02 / m22 give Y, m10 / m11 give Z.
                double m00 = 1.0 - s * (qy * qy + qz * qz);
                double m01 = s * (qx * qy - qw * qz);
                double m02 = s * (qx * qz + qw * qy);
                double m10 = s * (qx * qy + qw * qz);
                double m11 = 1.0 - s * (qx * qx + qz * qz);
                double m12 = s * (qy * qz - qw * qx);
                double m22 = 1.0 - s * (qx * qx + qy * qy);

                // |cos X|, from the entries cos X sin Z and cos X cos Z.
                double cosX = Math.Sqrt(m10 * m10 + m11 * m11);

                double ex;
                double ey;
                double ez;
                if (cosX > 1e-6)
                {
                    ex = Math.Atan2(-m12, cosX);
                    ey = Math.Atan2(m02, m22);
                    ez = Math.Atan2(m10, m11);
                }
                else
                {
                    // Gimbal lock (X at +-90): only Y - Z (or Y + Z) is defined, so Z is 0 and
                    // the whole turn goes into Y.
                    double sinX = m12 < 0.0 ? 1.0 : -1.0;
                    ex = sinX * Math.PI / 2.0;
                    ey = Math.Atan2(sinX * m01, m00);
                    ez = 0.0;
                }

                return new Vector3(WrapDegrees(ex * RadToDeg), WrapDegrees(ey * RadToDeg), WrapDegrees(ez * RadToDeg));
            }
        }

        /// <summary>
        /// Rotation of z degrees about z, then x degrees about x, then y degrees about y.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * DegToRad * 0.5;
            double hy = y * DegToRad * 0.5;
            double hz = z * DegToRad * 0.5;
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);

            // qY * qX * qZ, expanded.
            double rw = cy * cx * cz + sy * sx * sz;
            double rx = cy * sx * cz + sy * cx * sz;
            double ry = sy * cx * cz - cy * sx * sz;
            double rz = cy * cx * sz - sy * sx * cz;
            return new Quaternion(rx, ry, rz, rw);
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        /// <summary>
        /// Rotation whose forward (+z) points along forward and whose up lies in the plane of
        /// forward and world up. A zero forward gives identity.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        // Not called by the scripts with an explicit up; for this stand-in's own use.
        internal static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            double fx = forward.x, fy = forward.y, fz = forward.z;
            double fLength = Math.Sqrt(fx * fx + fy * fy + fz * fz);
            if (fLength < 1e-6)
            {
                return identity;
            }
            fx /= fLength;
            fy /= fLength;
            fz /= fLength;

            // right = up x forward
            double rx = upwards.y * fz - upwards.z * fy;
            double ry = upwards.z * fx - upwards.x * fz;
            double rz = upwards.x * fy - upwards.y * fx;
            double rLength = Math.Sqrt(rx * rx + ry * ry + rz * rz);
            if (rLength < 1e-6)
            {
                // Forward is parallel to up: no unique roll, so take the shortest turn.
                return FromToRotation(Vector3.forward, forward);
            }
            rx /= rLength;
            ry /= rLength;
            rz /= rLength;

            // up' = forward x right
            double ux = fy * rz - fz * ry;
            double uy = fz * rx - fx * rz;
            double uz = fx * ry - fy * rx;

            return FromBasis(rx, ry, rz, ux, uy, uz, fx, fy, fz);
        }

        /// <summary>
        /// The shortest rotation that turns the direction fromDirection into toDirection.
        /// </summary>
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            double ax = fromDirection.x, ay = fromDirection.y, az = fromDirection.z;
            double bx = toDirection.x, by = toDirection.y, bz = toDirection.z;
            double aLength = Math.Sqrt(ax * ax + ay * ay + az * az);
            double bLength = Math.Sqrt(bx * bx + by * by + bz * bz);
            if (aLength < 1e-6 || bLength < 1e-6)
            {
                return identity;
            }
            ax /= aLength;
            ay /= aLength;
            az /= aLength;
            bx /= bLength;
            by /= bLength;
            bz /= bLength;

            double dot = ax * bx + ay * by + az * bz;
            if (dot >= 1.0 - 1e-9)
            {
                return identity;
            }
            if (dot <= -1.0 + 1e-9)
            {
                // Opposite directions: a half turn about any axis perpendicular to from.
                double px = 0.0, py = -az, pz = ay;  // (1, 0, 0) x from
                double pLength = Math.Sqrt(py * py + pz * pz);
                if (pLength < 1e-3)
                {
                    px = az;                            // (0, 1, 0) x from
                    py = 0.0;
                    pz = -ax;
                    pLength = Math.Sqrt(px * px + pz * pz);
                }
                return new Quaternion(px / pLength, py / pLength, pz / pLength, 0.0);
            }

            double cx = ay * bz - az * by;
            double cy = az * bx - ax * bz;
            double cz = ax * by - ay * bx;
            double cw = 1.0 + dot;
            double n = Math.Sqrt(cx * cx + cy * cy + cz * cz + cw * cw);
            return new Quaternion(cx / n, cy / n, cz / n, cw / n);
        }

        /// <summary>
        /// Spherical interpolation along the shorter arc; t is clamped to 0..1.
        /// </summary>
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            return SlerpUnclamped(a, b, Math.Clamp(t, 0f, 1f));
        }

        /// <summary>
        /// Component-wise interpolation along the shorter arc, normalized afterwards; t is
        /// clamped to 0..1.
        /// </summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            double ax, ay, az, aw, bx, by, bz, bw;
            ShortArc(a, b, out ax, out ay, out az, out aw, out bx, out by, out bz, out bw);
            return NormalizedFrom(
                ax + (bx - ax) * t,
                ay + (by - ay) * t,
                az + (bz - az) * t,
                aw + (bw - aw) * t);
        }

        /// <summary>
        /// Turns from towards to by at most maxDegreesDelta degrees, arriving exactly at to.
        /// </summary>
        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            double angle = AngleBetween(from, to);
            if (angle <= 0.0 || maxDegreesDelta >= angle)
            {
                return to;
            }
            return SlerpUnclamped(from, to, (float)(maxDegreesDelta / angle));
        }

        /// <summary>
        /// Composition: the result rotates by rhs first, then by lhs.
        /// </summary>
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            double x1 = lhs.x, y1 = lhs.y, z1 = lhs.z, w1 = lhs.w;
            double x2 = rhs.x, y2 = rhs.y, z2 = rhs.z, w2 = rhs.w;
            return new Quaternion(
                w1 * x2 + x1 * w2 + y1 * z2 - z1 * y2,
                w1 * y2 - x1 * z2 + y1 * w2 + z1 * x2,
                w1 * z2 + x1 * y2 - y1 * x2 + z1 * w2,
                w1 * w2 - x1 * x2 - y1 * y2 - z1 * z2);
        }

        /// <summary>
        /// Rotates the point (or direction) by this rotation, which is taken to be normalized.
        /// </summary>
        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            double qx = rotation.x, qy = rotation.y, qz = rotation.z, qw = rotation.w;
            double px = point.x, py = point.y, pz = point.z;
            double xx = qx * qx, yy = qy * qy, zz = qz * qz;
            double xy = qx * qy, xz = qx * qz, yz = qy * qz;
            double wx = qw * qx, wy = qw * qy, wz = qw * qz;
            return new Vector3(
                (float)((1.0 - 2.0 * (yy + zz)) * px + 2.0 * (xy - wz) * py + 2.0 * (xz + wy) * pz),
                (float)(2.0 * (xy + wz) * px + (1.0 - 2.0 * (xx + zz)) * py + 2.0 * (yz - wx) * pz),
                (float)(2.0 * (xz - wy) * px + 2.0 * (yz + wx) * py + (1.0 - 2.0 * (xx + yy)) * pz));
        }

        // Not called by the scripts; for this stand-in's own use. Also normalizes.
        internal static Quaternion Inverse(Quaternion rotation)
        {
            double x, y, z, w;
            Normalized(rotation, out x, out y, out z, out w);
            return new Quaternion(-x, -y, -z, w);
        }

        internal Quaternion normalized
        {
            get
            {
                double x, y, z, w;
                Normalized(this, out x, out y, out z, out w);
                return new Quaternion(x, y, z, w);
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
        }

        // Slerp without clamping t, along the shorter arc, with a normalized result.
        private static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            double ax, ay, az, aw, bx, by, bz, bw;
            double dot = ShortArc(a, b, out ax, out ay, out az, out aw, out bx, out by, out bz, out bw);

            double wa;
            double wb;
            if (dot > 0.9999995)
            {
                // Nearly the same rotation: interpolate linearly and renormalize.
                wa = 1.0 - t;
                wb = t;
            }
            else
            {
                double theta = Math.Acos(dot);
                double sinTheta = Math.Sin(theta);
                wa = Math.Sin((1.0 - t) * theta) / sinTheta;
                wb = Math.Sin(t * theta) / sinTheta;
            }
            return NormalizedFrom(
                ax * wa + bx * wb,
                ay * wa + by * wb,
                az * wa + bz * wb,
                aw * wa + bw * wb);
        }

        // Both rotations normalized, with b negated where needed so that the two lie on the shorter
        // arc; returns their dot product, then never negative.
        private static double ShortArc(Quaternion a, Quaternion b, out double ax, out double ay, out double az, out double aw, out double bx, out double by, out double bz, out double bw)
        {
            Normalized(a, out ax, out ay, out az, out aw);
            Normalized(b, out bx, out by, out bz, out bw);
            double dot = ax * bx + ay * by + az * bz + aw * bw;
            if (dot < 0.0)
            {
                bx = -bx;
                by = -by;
                bz = -bz;
                bw = -bw;
                dot = -dot;
            }
            return dot;
        }

        // Angle in degrees of the rotation that takes a to b.
        private static double AngleBetween(Quaternion a, Quaternion b)
        {
            double ax, ay, az, aw, bx, by, bz, bw;
            ShortArc(a, b, out ax, out ay, out az, out aw, out bx, out by, out bz, out bw);
            double dx = ax - bx, dy = ay - by, dz = az - bz, dw = aw - bw;
            double sx = ax + bx, sy = ay + by, sz = az + bz, sw = aw + bw;
            double difference = Math.Sqrt(dx * dx + dy * dy + dz * dz + dw * dw);
            double sum = Math.Sqrt(sx * sx + sy * sy + sz * sz + sw * sw);
            // |a - b| and |a + b| are 2 sin and 2 cos of half the 4D angle, which is half the
            // rotation angle.
            return 4.0 * Math.Atan2(difference, sum) * RadToDeg;
        }

        private static void Normalized(Quaternion q, out double x, out double y, out double z, out double w)
        {
            double n = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
            if (n < 1e-12)
            {
                x = 0.0;
                y = 0.0;
                z = 0.0;
                w = 1.0;
                return;
            }
            x = q.x / n;
            y = q.y / n;
            z = q.z / n;
            w = q.w / n;
        }

        private static Quaternion NormalizedFrom(double x, double y, double z, double w)
        {
            double n = Math.Sqrt(x * x + y * y + z * z + w * w);
            if (n < 1e-12)
            {
                return identity;
            }
            return new Quaternion(x / n, y / n, z / n, w / n);
        }

        // Quaternion of the rotation matrix whose columns are the given right, up and forward
        // axes (an orthonormal basis).
        private static Quaternion FromBasis(
            double m00, double m10, double m20,
            double m01, double m11, double m21,
            double m02, double m12, double m22)
        {
            double trace = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if (trace > 0.0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2.0;
                qw = 0.25 * s;
                qx = (m21 - m12) / s;
                qy = (m02 - m20) / s;
                qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
                qw = (m21 - m12) / s;
                qx = 0.25 * s;
                qy = (m01 + m10) / s;
                qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
                qw = (m02 - m20) / s;
                qx = (m01 + m10) / s;
                qy = 0.25 * s;
                qz = (m12 + m21) / s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
                qw = (m10 - m01) / s;
                qx = (m02 + m20) / s;
                qy = (m12 + m21) / s;
                qz = 0.25 * s;
            }
            return NormalizedFrom(qx, qy, qz, qw);
        }

        private static float WrapDegrees(double degrees)
        {
            degrees %= 360.0;
            if (degrees < 0.0)
            {
                degrees += 360.0;
            }
            float result = (float)degrees;
            if (result >= 360f || result == 0f)
            {
                // Also turns -0 into 0.
                result = 0f;
            }
            return result;
        }
    }
}
