// Stand-in for the Unity engine's math types (Random), written for this project.
namespace UnityEngine
{
    /// <summary>
    /// The engine's global random number generator: one shared generator, reseeded by
    /// InitState so runs can be repeated.
    /// </summary>
    public static class Random
    {
        private static global::System.Random generator = new global::System.Random();

        /// <summary>
        /// Restarts the sequence from the given seed; the same seed gives the same numbers.
        /// </summary>
        public static void InitState(int seed)
        {
            generator = new global::System.Random(seed);
        }

        /// <summary>
        /// A whole number from minInclusive up to but not including maxExclusive, or
        /// minInclusive when maxExclusive is not greater.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return generator.Next(minInclusive, maxExclusive);
        }

        /// <summary>
        /// A number between minInclusive and maxInclusive, both ends included.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            // Next() gives 0..int.MaxValue - 1, so u covers 0..1 with both ends included.
            double u = generator.Next() / (double)(int.MaxValue - 1);
            return (float)(minInclusive + (maxInclusive - minInclusive) * u);
        }
    }
}
