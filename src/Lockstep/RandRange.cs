/*
 * The simulation's shared random numbers. InitState seeds them from the relay at the start of a
 * battle, so every client draws the same sequence (xorshift); only simulation code draws from it.
 */
namespace Lockstep
{
    public static class RandRange
    {
        private static uint _state = 1;

        public static void InitState(int seed)
        {
            _state = seed == 0 ? 1u : (uint)seed;
        }

        /// <summary>A value in [min, max); min when the range is empty.</summary>
        public static int RangedRandom(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            _state ^= _state << 13;
            _state ^= _state >> 17;
            _state ^= _state << 5;
            return min + (int)(_state % (uint)(max - min));
        }
    }
}
