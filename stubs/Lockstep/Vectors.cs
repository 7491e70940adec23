// Stand-in for the Lockstep Framework core, written from the game's calls: fixed-point vectors (value types).
// Vector2d (x, y) lies on the ground; ToVector3 puts y on the engine's z axis and the height on its y axis.
using System;
using UnityEngine;

namespace Lockstep
{
    [Serializable]
    public struct Vector2d
    {
        public long x;
        public long y;

        public Vector2d(long x, long y) { this.x = x; this.y = y; }

        public static readonly Vector2d zero = new Vector2d(0, 0);
        public static readonly Vector2d up = new Vector2d(0, FixedMath.One);
        public static readonly Vector2d right = new Vector2d(FixedMath.One, 0);

        public static Vector2d CreateRotation(long angle) { return new Vector2d(FixedMath.Trig.Cos(angle), FixedMath.Trig.Sin(angle)); }
        public static Vector2d CreateRotation(float angle) { return new Vector2d(FixedMath.Create(Math.Cos(angle)), FixedMath.Create(Math.Sin(angle))); }

        long Magnitude() { return FixedMath.Sqrt(x * x + y * y); }
        /// <summary>x² + y² in raw units (not shifted): compare it with a raw r * r.</summary>
        public long FastMagnitude() { return x * x + y * y; }

        public void Normalize()
        {
            long m = Magnitude();
            if (m != 0) { x = FixedMath.Div(x, m); y = FixedMath.Div(y, m); }
        }

        public void Rotate(long cos, long sin)
        {
            long nx = FixedMath.Mul(x, cos) - FixedMath.Mul(y, sin);
            y = FixedMath.Mul(x, sin) + FixedMath.Mul(y, cos);
            x = nx;
        }

        /// <summary>Swaps x and y in place.</summary>
        public void Switch() { long t = x; x = y; y = t; }

        /// <summary>Turns the direction by a random angle in [-noise, noise] (fixed radians).</summary>
        public void AddNoise(long noise)
        {
            long angle = FixedMath.Random.Get(-noise, noise + 1);
            Rotate(FixedMath.Trig.Cos(angle), FixedMath.Trig.Sin(angle));
        }

        public long Dot(Vector2d other) { return Dot(other.x, other.y); }
        public long Dot(long ox, long oy) { return (x * ox + y * oy) >> FixedMath.SHIFT_AMOUNT; }
        public long Distance(Vector2d other) { return (this - other).Magnitude(); }
        public long SqrDistance(Vector2d other) { return (this - other).FastMagnitude() >> FixedMath.SHIFT_AMOUNT; }

        /// <summary>Moves this vector toward target by t (fixed), in place.</summary>
        public void Lerp(Vector2d target, long t)
        {
            x = FixedMath.Lerp(x, target.x, t);
            y = FixedMath.Lerp(y, target.y, t);
        }

        public Vector3 ToVector3(float height = 0) { return new Vector3(x.ToFloat(), height, y.ToFloat()); }
        public Vector3d ToVector3d(long z = 0) { return new Vector3d(x, y, z); }

        public static Vector2d operator +(Vector2d a, Vector2d b) { return new Vector2d(a.x + b.x, a.y + b.y); }
        public static Vector2d operator -(Vector2d a, Vector2d b) { return new Vector2d(a.x - b.x, a.y - b.y); }
        /// <summary>Scales by a fixed-point factor.</summary>
        public static Vector2d operator *(Vector2d v, long f) { return new Vector2d(FixedMath.Mul(v.x, f), FixedMath.Mul(v.y, f)); }
        /// <summary>Scales by a plain integer.</summary>
        public static Vector2d operator *(Vector2d v, int n) { return new Vector2d(v.x * n, v.y * n); }
    }

    /// <summary>A ground position (x, y) with a height z.</summary>
    [Serializable]
    public struct Vector3d
    {
        public long x;
        public long y;
        public long z;

        public Vector3d(long x, long y, long z) { this.x = x; this.y = y; this.z = z; }

        public Vector3 ToVector3() { return new Vector3(x.ToFloat(), z.ToFloat(), y.ToFloat()); }
    }
}
