// Stand-in for the Unity engine: no part of the game. Its math, handed on to System.Numerics.
using Numerics = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal Numerics.Vector3 N => new Numerics.Vector3(x, y, z);
        internal static Vector3 From(Numerics.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

        public static Vector3 zero => default;
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => N.Length();
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.N + b.N);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.N - b.N);
        public static Vector3 operator *(Vector3 a, float d) => From(a.N * d);
        public static Vector3 operator /(Vector3 a, float d) => From(a.N / d);

        public static float Dot(Vector3 a, Vector3 b) => Numerics.Vector3.Dot(a.N, b.N);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => From(Numerics.Vector3.Lerp(a.N, b.N, Mathf.Clamp01(t)));
        internal static Vector3 Scale(Vector3 a, Vector3 b) => From(a.N * b.N);

        // Degrees between the two directions.
        public static float Angle(Vector3 a, Vector3 b)
        {
            float d = a.magnitude * b.magnitude;
            return d < 1e-15f ? 0 : System.MathF.Acos(System.Math.Clamp(Dot(a, b) / d, -1, 1)) * 180 / Mathf.PI;
        }
    }

    public struct Quaternion
    {
        internal Numerics.Quaternion q;

        public static Quaternion identity => new Quaternion { q = Numerics.Quaternion.Identity };
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
        public static Vector3 operator *(Quaternion a, Vector3 v) => Vector3.From(Numerics.Vector3.Transform(v.N, a.q));

        // Turns z first, then x, then y, in degrees.
        public static Quaternion Euler(Vector3 e) =>
            new Quaternion { q = Numerics.Quaternion.CreateFromYawPitchRoll(e.y * Mathf.PI / 180, e.x * Mathf.PI / 180, e.z * Mathf.PI / 180) };

        internal static Quaternion Inverse(Quaternion a) => new Quaternion { q = Numerics.Quaternion.Inverse(a.q) };
    }

    public struct Matrix4x4
    {
        Numerics.Matrix4x4 m;

        internal static Matrix4x4 TRS(Vector3 t, Quaternion r, Vector3 s) => new Matrix4x4
        {
            m = Numerics.Matrix4x4.CreateScale(s.N) * Numerics.Matrix4x4.CreateFromQuaternion(r.q) * Numerics.Matrix4x4.CreateTranslation(t.N)
        };

        // Row vectors: the child's matrix comes first.
        public static Matrix4x4 operator *(Matrix4x4 child, Matrix4x4 parent) => new Matrix4x4 { m = child.m * parent.m };

        internal Matrix4x4 inverse
        {
            get
            {
                Numerics.Matrix4x4.Invert(m, out var result);
                return new Matrix4x4 { m = result };
            }
        }

        public Vector3 MultiplyPoint(Vector3 p) => Vector3.From(Numerics.Vector3.Transform(p.N, m));
        public Vector3 MultiplyVector(Vector3 v) => Vector3.From(Numerics.Vector3.TransformNormal(v.N, m));
    }

    public struct Bounds
    {
        readonly Vector3 extents;

        internal Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size / 2;
        }

        public Vector3 center { get; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        /// <summary>
        /// Boxes that only touch do not intersect here; Unity's Bounds.Intersects counts touching
        /// boxes.
        /// </summary>
        internal bool Intersects(Bounds b) =>
            min.x < b.max.x && b.min.x < max.x && min.y < b.max.y && b.min.y < max.y && min.z < b.max.z && b.min.z < max.z;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        Numerics.Vector4 V => new Numerics.Vector4(r, g, b, a);
        static Color From(Numerics.Vector4 v) => new Color(v.X, v.Y, v.Z, v.W);

        public static Color white => new Color(1, 1, 1);
        public float maxColorComponent => System.MathF.Max(r, System.MathF.Max(g, b));
        public static Color operator *(Color c, float d) => From(c.V * d);
        public static Color operator /(Color c, float d) => From(c.V / d);
        public static Color Lerp(Color a, Color b, float t) => From(Numerics.Vector4.Lerp(a.V, b.V, Mathf.Clamp01(t)));
    }

    public static class Mathf
    {
        public const float PI = System.MathF.PI;
        public static readonly float Epsilon = float.Epsilon;
        public static int Min(int a, int b) => System.Math.Min(a, b);
        public static float Floor(float f) => System.MathF.Floor(f);
        public static float Sin(float f) => System.MathF.Sin(f);
        public static float Cos(float f) => System.MathF.Cos(f);
        public static float Abs(float f) => System.MathF.Abs(f);
        public static float Pow(float f, float p) => System.MathF.Pow(f, p);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        internal static float Clamp01(float t) => System.Math.Clamp(t, 0, 1);
    }

    // One generator with a fixed seed, so that a run repeats.
    public static class Random
    {
        /// <summary>
        /// The seed is the same on each launch; Unity seeds its generator differently on each run.
        /// </summary>
        static System.Random generator = new System.Random(1);

        internal static void Reset() => generator = new System.Random(1);

        /// <summary>
        /// Between 0 and just under 1; Unity's Random.value can also return 1.
        /// </summary>
        public static float value => (float)generator.NextDouble();
        /// <summary>
        /// max itself is never returned, while Unity's float Range includes it.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector3 onUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1, 1), Range(-1, 1), Range(-1, 1));
                while (v.magnitude > 1 || v.magnitude < 1e-3f);
                return v.normalized;
            }
        }
    }
}
