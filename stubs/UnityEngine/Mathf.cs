// Stand-in for the Unity engine's math types (Mathf), written for this project.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Single-precision math helpers.
    /// </summary>
    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        public static float Sqrt(float f)
        {
            return (float)Math.Sqrt(f);
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        /// <summary>
        /// Sine of an angle in radians.
        /// </summary>
        public static float Sin(float f)
        {
            return (float)Math.Sin(f);
        }

        /// <summary>
        /// Cosine of an angle in radians.
        /// </summary>
        public static float Cos(float f)
        {
            return (float)Math.Cos(f);
        }

        /// <summary>
        /// Arc-tangent in radians, in -PI/2..PI/2.
        /// </summary>
        public static float Atan(float f)
        {
            return (float)Math.Atan(f);
        }

        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        /// <summary>
        /// Rounds to the nearest integer; a value halfway between two integers goes to the even
        /// one (2.5 gives 2, 3.5 gives 4).
        /// </summary>
        public static float Round(float f)
        {
            return (float)Math.Round(f, MidpointRounding.ToEven);
        }

        /// <summary>
        /// Linear interpolation from a to b; t is clamped to 0..1.
        /// </summary>
        public static float Lerp(float a, float b, float t)
        {
            if (t < 0f)
            {
                t = 0f;
            }
            else if (t > 1f)
            {
                t = 1f;
            }
            return a + (b - a) * t;
        }
    }
}
