// Stand-in for the Lockstep Framework core, written from the game's calls: fixed-point numbers with 10 fractional
// bits (One = 1024), integer-only trigonometry on fixed radians and random numbers drawn from the simulation's
// shared sequence (RandRange), so every client computes the same values.
namespace Lockstep
{
    public static class FixedMath
    {
        public const int SHIFT_AMOUNT = 10;
        public const long One = 1L << SHIFT_AMOUNT;
        public const long Half = One >> 1;
        public const long PI = 3217;
        public const long PI2 = 6434;

        public static long Create(long i) { return i << SHIFT_AMOUNT; }
        public static long Create(float f) { return (long)(f * One); }
        public static long Create(double d) { return (long)(d * One); }
        public static long Add(long a, long b) { return a + b; }
        public static long Sub(long a, long b) { return a - b; }
        public static long Mul(long a, long b) { return (a * b) >> SHIFT_AMOUNT; }
        public static long Div(long a, long b) { return (a << SHIFT_AMOUNT) / b; }
        public static int ToInt(long f) { return (int)(f >> SHIFT_AMOUNT); }
        public static int RoundToInt(long f) { return (int)((f + Half) >> SHIFT_AMOUNT); }
        public static int CeilToInt(long f) { return (int)((f + One - 1) >> SHIFT_AMOUNT); }
        public static float ToFloat(this long f) { return f / (float)One; }
        public static long Abs(long f) { return f < 0 ? -f : f; }
        public static long Min(long a, long b) { return a < b ? a : b; }

        /// <summary>Wraps v into [0, range).</summary>
        public static long Normalized(long v, long range)
        {
            v %= range;
            return v < 0 ? v + range : v;
        }

        /// <summary>from + (to - from) * t, with t (fixed) clamped to [0, One].</summary>
        public static long Lerp(long from, long to, long t)
        {
            if (t < 0) t = 0; else if (t > One) t = One;
            return from + Mul(to - from, t);
        }

        /// <summary>Integer square root: Sqrt(x*x + y*y) of raw components is their length in the same units.</summary>
        internal static long Sqrt(long v)
        {
            if (v <= 0) return 0;
            long r = (long)System.Math.Sqrt(v);
            while (r * r > v) r--;
            while ((r + 1) * (r + 1) <= v) r++;
            return r;
        }

        public static class Trig
        {
            // Sines are summed with 20 fractional bits and rounded back to 10.
            const long Pi20 = 3294199, HalfPi20 = 1647099, TwoPi20 = 6588397;

            public static long Sin(long rad) { return Sine(rad << SHIFT_AMOUNT); }
            public static long Cos(long rad) { return Sine((rad << SHIFT_AMOUNT) + HalfPi20); }

            /// <summary>Fixed degrees to fixed radians.</summary>
            public static long Deg2Rad(long deg) { return deg * PI / (180 * One); }

            /// <summary>The angle in [-PI/2, PI/2] whose sine is v (fixed, clamped to [-One, One]).</summary>
            public static long Arcsin(long v)
            {
                long lo = -(PI >> 1), hi = (PI >> 1) + 1;
                while (lo < hi)
                {
                    long mid = (lo + hi) >> 1;
                    if (Sin(mid) < v) lo = mid + 1; else hi = mid;
                }
                return lo;
            }

            static long Sine(long x)
            {
                x %= TwoPi20;
                if (x > Pi20) x -= TwoPi20; else if (x < -Pi20) x += TwoPi20;
                if (x > HalfPi20) x = Pi20 - x; else if (x < -HalfPi20) x = -Pi20 - x;
                long x2 = (x * x) >> 20, term = x, sum = x;
                for (long k = 2; k <= 10; k += 2)
                {
                    term = -((term * x2) >> 20) / (k * (k + 1));
                    sum += term;
                }
                return (sum + (1 << 9)) >> SHIFT_AMOUNT;
            }
        }

        public static class Random
        {
            /// <summary>A value in [min, max), from the simulation's shared sequence.</summary>
            public static long Get(long min, long max) { return RandRange.RangedRandom((int)min, (int)max); }
        }
    }
}
