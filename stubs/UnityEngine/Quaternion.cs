// Stand-in for the Unity engine's Quaternion (rotation value type; nothing from the engine's maker copied).
using System;

namespace UnityEngine
{
    // A unit quaternion (x, y, z, w). Euler angles are in degrees and are applied z, then x, then y.
    // A rotation made from Euler angles remembers them, so eulerAngles reads back exactly what was
    // set (each brought into 0..360); any other rotation works them out from its components.
    public struct Quaternion : IEquatable<Quaternion>
    {
        private float qx;
        private float qy;
        private float qz;
        private float qw;
        private Vector3 euler;
        private bool hasEuler;

        public Quaternion(float x, float y, float z, float w)
        {
            qx = x;
            qy = y;
            qz = z;
            qw = w;
            euler = Vector3.zero;
            hasEuler = false;
        }

        public static Quaternion identity { get { return Euler(0f, 0f, 0f); } }

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 e = hasEuler ? euler : ToEuler(this);
                return new Vector3(Wrap360(e.x), Wrap360(e.y), Wrap360(e.z));
            }
            set
            {
                this = Euler(value);
            }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Math.PI / 360.0;
            double hy = y * Math.PI / 360.0;
            double hz = z * Math.PI / 360.0;
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            // Product (about y) * (about x) * (about z), written out.
            Quaternion q = new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
            q.euler = new Vector3(x, y, z);
            q.hasEuler = true;
            return q;
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            if (n.sqrMagnitude == 0f)
            {
                return identity;
            }
            double half = angle * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        // The rotation that turns Vector3.forward onto forward, with its up as close to Vector3.up as it can be.
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            if (f.sqrMagnitude == 0f)
            {
                return identity;
            }
            Vector3 r = Vector3.Cross(Vector3.up, f);
            if (r.sqrMagnitude < 1e-12f)
            {
                // Looking straight along the up direction: keep the right axis if it is square to
                // forward, else fall back on the forward axis.
                Vector3 side = Math.Abs(f.x) < 0.9f ? Vector3.right : Vector3.forward;
                r = side - f * Vector3.Dot(side, f);
            }
            r.Normalize();
            Vector3 u = Vector3.Cross(f, r);
            return FromBasis(r, u, f);
        }

        public static float Dot(Quaternion a, Quaternion b)
        {
            return a.qx * b.qx + a.qy * b.qy + a.qz * b.qz + a.qw * b.qw;
        }

        // Turns from a toward b the short way round; t is clamped to 0..1.
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            a = a.Unit();
            b = b.Unit();
            double dot = Dot(a, b);
            if (dot < 0.0)
            {
                b = new Quaternion(-b.qx, -b.qy, -b.qz, -b.qw);
                dot = -dot;
            }
            double wa;
            double wb;
            if (dot > 0.9995)
            {
                wa = 1.0 - t;
                wb = t;
            }
            else
            {
                double theta = Math.Acos(dot);
                double sin = Math.Sin(theta);
                wa = Math.Sin((1.0 - t) * theta) / sin;
                wb = Math.Sin(t * theta) / sin;
            }
            Quaternion q = new Quaternion(
                (float)(a.qx * wa + b.qx * wb),
                (float)(a.qy * wa + b.qy * wb),
                (float)(a.qz * wa + b.qz * wb),
                (float)(a.qw * wa + b.qw * wb));
            return q.Unit();
        }

        // a * b turns by b first, then by a.
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.qw * b.qx + a.qx * b.qw + a.qy * b.qz - a.qz * b.qy,
                a.qw * b.qy - a.qx * b.qz + a.qy * b.qw + a.qz * b.qx,
                a.qw * b.qz + a.qx * b.qy - a.qy * b.qx + a.qz * b.qw,
                a.qw * b.qw - a.qx * b.qx - a.qy * b.qy - a.qz * b.qz);
        }

        // The turn back: for a unit quaternion, its conjugate.
        internal static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.qx, -q.qy, -q.qz, q.qw);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.qx, q.qy, q.qz);
            Vector3 t = 2f * Vector3.Cross(u, v);
            return v + q.qw * t + Vector3.Cross(u, t);
        }

        // The same rotation (either sign of the quaternion) within a small tolerance.
        public static bool operator ==(Quaternion a, Quaternion b)
        {
            return Math.Abs(Dot(a, b)) > 1f - 1e-6f;
        }

        public static bool operator !=(Quaternion a, Quaternion b)
        {
            return !(a == b);
        }

        public bool Equals(Quaternion other)
        {
            return qx.Equals(other.qx) && qy.Equals(other.qy) && qz.Equals(other.qz) && qw.Equals(other.qw);
        }

        public override bool Equals(object other)
        {
            return other is Quaternion && Equals((Quaternion)other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(qx, qy, qz, qw);
        }

        private Quaternion Unit()
        {
            double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
            if (n == 0.0)
            {
                return new Quaternion(0f, 0f, 0f, 1f);
            }
            return new Quaternion((float)(qx / n), (float)(qy / n), (float)(qz / n), (float)(qw / n));
        }

        private static float Wrap360(float angle)
        {
            float a = angle % 360f;
            if (a < 0f)
            {
                a += 360f;
            }
            if (a >= 360f || a == 0f)
            {
                // Also turns -0 into 0.
                return 0f;
            }
            return a;
        }

        // Rotation whose columns are the given right, up and forward axes.
        private static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
        {
            double m00 = r.x, m01 = u.x, m02 = f.x;
            double m10 = r.y, m11 = u.y, m12 = f.y;
            double m20 = r.z, m21 = u.z, m22 = f.z;
            double trace = m00 + m11 + m22;
            double x, y, z, w;
            if (trace > 0.0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2.0;
                w = 0.25 * s;
                x = (m21 - m12) / s;
                y = (m02 - m20) / s;
                z = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
                w = (m21 - m12) / s;
                x = 0.25 * s;
                y = (m01 + m10) / s;
                z = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
                w = (m02 - m20) / s;
                x = (m01 + m10) / s;
                y = 0.25 * s;
                z = (m12 + m21) / s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
                w = (m10 - m01) / s;
                x = (m02 + m20) / s;
                y = (m12 + m21) / s;
                z = 0.25 * s;
            }
            return new Quaternion((float)x, (float)y, (float)z, (float)w).Unit();
        }

        // Euler angles (z, then x, then y) read off the rotation's matrix.
        private static Vector3 ToEuler(Quaternion q)
        {
            double n = Math.Sqrt(q.qx * q.qx + q.qy * q.qy + q.qz * q.qz + q.qw * q.qw);
            if (n == 0.0)
            {
                return Vector3.zero;
            }
            double x = q.qx / n, y = q.qy / n, z = q.qz / n, w = q.qw / n;
            double m00 = 1.0 - 2.0 * (y * y + z * z);
            double m02 = 2.0 * (x * z + w * y);
            double m10 = 2.0 * (x * y + w * z);
            double m11 = 1.0 - 2.0 * (x * x + z * z);
            double m12 = 2.0 * (y * z - w * x);
            double m20 = 2.0 * (x * z - w * y);
            double m22 = 1.0 - 2.0 * (x * x + y * y);
            double sinPitch = Math.Max(-1.0, Math.Min(1.0, -m12));
            double pitch = Math.Asin(sinPitch);
            double yaw;
            double roll;
            if (Math.Abs(sinPitch) < 0.9999999)
            {
                yaw = Math.Atan2(m02, m22);
                roll = Math.Atan2(m10, m11);
            }
            else
            {
                // Looking straight up or down: the roll folds into the yaw.
                yaw = Math.Atan2(-m20, m00);
                roll = 0.0;
            }
            const double toDegrees = 180.0 / Math.PI;
            return new Vector3((float)(pitch * toDegrees), (float)(yaw * toDegrees), (float)(roll * toDegrees));
        }
    }
}
