using System;

namespace Branovia.PotatoBaron.Library.Utils
{
    /// <summary>
    /// Random helpers over the engine's Random.
    /// </summary>
    public static class MathA
    {
        /// <summary>
        /// A coin toss.
        /// </summary>
        public static bool Random()
        {
            return UnityEngine.Random.Range(0, 2) == 1;
        }

        /// <summary>
        /// A number from min to max, both included.
        /// </summary>
        public static long Random(long min, long max)
        {
            return Math.Min(max, min + (long)(UnityEngine.Random.Range(0.0f, 1.0f) * (max - min + 1)));
        }
    }
}
