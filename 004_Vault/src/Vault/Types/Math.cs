using System;

namespace Vault
{
    public static class Math
    {
        /// <summary>
        /// One generator is shared by every Random call. System.Random instances are not meant for
        /// concurrent use, so keep these calls on one thread.
        /// </summary>
        private static System.Random random = new System.Random();

        public const float Pi = (float)System.Math.PI;
        public const float TwoPi = 2 * Pi;
        public const float HalfPi = Pi / 2;

        /// <summary>
        /// Converts degrees to radians.
        /// </summary>
        public static float DegToRad(float degrees)
        {
            // Example: 180 degrees gives π.
            return degrees * (Pi / 180);
        }

        /// <summary>
        /// Computes the cosine of x.
        /// </summary>
        /// <param name="x">Angle of interest, in radians.</param>
        /// <returns>The ratio of the two sides of a right triangle with a hypotenuse adjacent to
        /// angle x and the side opposite the hypotenuse.</returns>
        public static float Cos(float x)
        {
            return (float)System.Math.Cos((double)x);
        }

        /// <summary>
        /// Computes the sine of x.
        /// </summary>
        /// <param name="x">Angle of interest, in radians</param>
        /// <returns>The ratio of the side of a right triangle opposite angle x, and the hypotenuse.</returns>
        public static float Sin(float x)
        {
            return (float)System.Math.Sin((double)x);
        }

        /// <summary>
        /// Linear interpolate between a and b.
        /// </summary>
        /// <param name="t">If t=0, a is returned; if t=1, b is returned. Otherwise, the linear interpolation is returned.</param>
        public static float Lerp(float a, float b, float t)
        {
            // t is not clamped, so values outside [0, 1] extrapolate. This form returns exactly b
            // at t = 1. Example: a = 2, b = 6 and t = 0.25 give 3.
            return (a * (1.0f - t)) + (b * t);
        }

        /// <summary>
        /// Computes the tangent of x.
        /// </summary>
        /// <param name="x">Angle of interest, in radians.</param>
        /// <returns>The ratio of the sine of x and the cosine of x.</returns>
        public static float Tan(float x)
        {
            return (float)System.Math.Tan((double)x);
        }

        /// <summary>
        /// Computes the arccosine of x.
        /// </summary>
        /// <param name="x">The value of interest for which you want the arccosine.</param>
        /// <returns>The measure of the angle whose cosine is x.</returns>
        public static float Acos(float x)
        {
            // System.Math.Acos returns NaN for x outside [-1, 1]. Asin behaves the same way.
            return (float)System.Math.Acos((double)x);
        }

        /// <summary>
        /// Computes the arcsine of x.
        /// </summary>
        /// <param name="x">The value of interest for which you want the arcsine.</param>
        /// <returns>The measure of the angle whose sine is x.</returns>
        public static float Asin(float x)
        {
            return (float)System.Math.Asin((double)x);
        }

        /// <summary>
        /// Computes the arctangent of y / x.
        /// </summary>
        /// <returns>The measure of the angle whose tangent is y / x.</returns>
        public static float Atan2(float y, float x)
        {
            return (float)System.Math.Atan2((double)y, (double)x);
        }

        /// <summary>
        /// Computes the natural (base e) logarithm of x.
        /// </summary>
        /// <param name="x">The value of interest.</param>
        public static float Log(float x)
        {
            // Returns NaN for negative x and negative infinity for 0.
            return (float)System.Math.Log((double)x);
        }

        /// <summary>
        /// Computes the exponential of x.
        /// </summary>
        /// <param name="x">Power to raise to, in units of e.</param>
        /// <returns>e^x</returns>
        public static float Exp(float x)
        {
            return (float)System.Math.Exp((double)x);
        }

        public static float Abs(float x)
        {
            return System.Math.Abs(x);
        }

        public static float Floor(float x)
        {
            return (float)System.Math.Floor(x);
        }

        public static float Min(float x, float y)
        {
            return System.Math.Min(x, y);
        }

        public static int Min(int x, int y)
        {
            return System.Math.Min(x, y);
        }

        public static float Max(float x, float y)
        {
            return System.Math.Max(x, y);
        }

        public static int Max(int x, int y)
        {
            return System.Math.Max(x, y);
        }

        public static float Square(float x)
        {
            return x * x;
        }

        public static float Sqrt(float x)
        {
            // Returns NaN for negative x.
            return (float)System.Math.Sqrt(x);
        }

        public static float Saturate(float x)
        {
            return Math.Clamp(x, 0.0f, 1.0f);
        }

        /// <summary>
        /// NaN fails both comparisons, so it passes through unchanged.
        /// </summary>
        public static float Clamp(float x, float min, float max)
        {
            if (x < min)
            {
                return min;
            }

            if (x > max)
            {
                return max;
            }

            return x;
        }

        /// <summary>
        /// Returns a random float between 0 (inclusive) and 1 (exclusive).
        /// </summary>
        /// <returns>The random float</returns>
        public static float Random()
        {
            return (float)random.NextDouble();
        }

        /// <summary>
        /// Returns a random float between min (inclusive) and max (exclusive).
        /// </summary>
        /// <returns>The random float</returns>
        public static float Random(float min, float max)
        {
            float number = (float)random.NextDouble();

            // Maps [0, 1) onto the range. Example: min 50, max 54 and number 0.5 give 52.
            return min + number * (max - min);
        }

        public static void Swap<T>(ref T x, ref T y)
        {
            T tmp = x;
            x = y;
            y = tmp;
        }
    }
}
