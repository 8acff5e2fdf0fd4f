// Stand-in for the Unity engine: vectors, rotations, colours and rectangles. Unity's axes: +z forward,
// +y up, +x right; angles in degrees. The math is handed on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    /// <summary>
    /// Vector3 and Quaternion hold Unity-style values and hand their arithmetic to System.Numerics,
    /// converting both ways, while Mathf gives a clamp and degree–radian constants and Color and
    /// Rect only hold numbers.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal N.Vector3 Numerics { get { return new N.Vector3(x, y, z); } }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float magnitude { get { return Numerics.Length(); } }
        public Vector3 normalized { get { return magnitude > 1e-5f ? this / magnitude : zero; } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.Numerics + b.Numerics); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.Numerics - b.Numerics); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.Numerics); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.Numerics * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.Numerics / d); }

        public static float Distance(Vector3 a, Vector3 b) { return N.Vector3.Distance(a.Numerics, b.Numerics); }

        /// <summary>The angle between two directions, 0 to 180 degrees.</summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            float dot = N.Vector3.Dot(from.normalized.Numerics, to.normalized.Numerics);
            return (float)Math.Acos(Math.Clamp(dot, -1f, 1f)) * Mathf.Rad2Deg;
        }

        public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        internal Quaternion(N.Quaternion q) { x = q.X; y = q.Y; z = q.Z; w = q.W; }
        internal N.Quaternion Numerics { get { return new N.Quaternion(x, y, z, w); } }

        public static Quaternion identity { get { return new Quaternion(N.Quaternion.Identity); } }

        /// <summary>Rotates by b, then by a.</summary>
        public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.Numerics * b.Numerics); }
        public static Vector3 operator *(Quaternion q, Vector3 v) { return new Vector3(N.Vector3.Transform(v.Numerics, q.Numerics)); }

        /// <summary>Turns z degrees around z, then x around x, then y around y.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
        }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(N.Quaternion.Inverse(q.Numerics)); }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            return new Quaternion(N.Quaternion.Slerp(a.Numerics, b.Numerics, Math.Clamp(t, 0f, 1f)));
        }

        /// <summary>The angle between two rotations, 0 to 180 degrees.</summary>
        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Math.Min(Math.Abs(N.Quaternion.Dot(a.Numerics, b.Numerics)), 1f);
            return (float)Math.Acos(dot) * 2f * Mathf.Rad2Deg;
        }

        /// <summary>The rotation that turns +z to the given direction, keeping +y up.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            N.Vector3 f = forward.normalized.Numerics;
            N.Vector3 right = N.Vector3.Cross(N.Vector3.UnitY, f);
            if (f == N.Vector3.Zero || right.Length() < 1e-5f)
                return identity;
            right = N.Vector3.Normalize(right);
            N.Vector3 up = N.Vector3.Cross(f, right);
            var m = new N.Matrix4x4(right.X, right.Y, right.Z, 0, up.X, up.Y, up.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1);
            return new Quaternion(N.Quaternion.CreateFromRotationMatrix(m));
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180);
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }
}
