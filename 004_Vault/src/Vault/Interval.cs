/*
 * Interval arithmetic on floats: a value is a [lower, upper] range, and the operators combine
 * endpoints so that the result spans the possible outcomes; subtraction, for example, pairs each
 * lower end with the other range's upper end. Cos reduces its argument with Modulus and then picks
 * a monotone piece. Sin, division and scaling are built on the other operators. Endpoints are
 * assumed to be ordered, and Create is the one constructor that sorts them.
 */
namespace Vault
{
    public struct Interval
    {
        /// <summary>
        /// Two close floats on either side of pi; Pi2 doubles both ends.
        /// </summary>
        public readonly static Interval Pi  = new Interval(3.14158f, 3.1416f);
        public readonly static Interval Pi2 = Pi * 2;

        public float lower;
        public float upper;

        public Interval(float x)
        {
            lower = x;
            upper = x;
        }

        public Interval(float lower, float upper)
        {
            this.lower = lower;
            this.upper = upper;
        }

        public Interval(Interval x)
        {
            lower = x.lower;
            upper = x.upper;
        }

        public static implicit operator Interval(float x)
        {
            return new Interval(x, x);
        }

        public static Interval Create(float a, float b)
        {
            return a < b ? new Interval(a, b) : new Interval(b, a);
        }

        public float Width()
        {
            return upper - lower;
        }

        /// <summary>
        /// Smallest absolute value in the range: [-5,-2] gives 2, and a range containing zero, such
        /// as [-2,3], gives 0.
        /// </summary>
        public float AbsLower()
        {
            if (lower >= 0)
            {
                return lower;
            }
            else if (upper >= 0)
            {
                return 0;
            }
            else
            {
                return -upper;
            }
        }

        public float AbsUpper()
        {
            // upper wins when lower + upper >= 0, that is, when upper >= -lower; [-5,2] sums to
            // -3, so the result is 5.
            return lower + upper >= 0 ? upper : -lower;
        }

        /// <summary>
        /// Shifts the range down by a whole number of periods so that lower lands near [0, period);
        /// subtracting n times the period interval widens the range by n times that interval's
        /// width. For [7, 7.5] and Pi2, k is 6.2832 and n is 1, which gives [0.7168, 1.21684].
        /// </summary>
        public Interval Modulus(Interval y)
        {
            float k = lower >= 0 ? y.upper : y.lower;
            float n = Math.Floor(lower / k);
            return this - n * y;
        }

        public Interval Cos()
        {
            Interval x = Modulus(Pi2);

            if (x.Width() >= Pi2.lower)
            {
                return new Interval(-1, 1);
            }
            else if (x.lower >= Pi.upper)
            {
                // Uses cos(x) = -cos(x - pi) to map the second half-period back to [0, pi).
                return -new Interval(x - Pi).Cos();
            }
            else if (x.upper <= Pi.lower)
            {
                // Cosine falls across [0, pi], so the upper end gives the minimum.
                return new Interval(Math.Cos(x.upper), Math.Cos(x.lower));
            }
            else if (x.upper <= Pi2.lower)
            {
                // The range holds pi, so the minimum is -1. The maximum is at the end nearer to 0
                // or to 2pi, measured as lower or as 2pi minus upper, because cosine is symmetric
                // about 2pi.
                return new Interval(-1f, Math.Cos(Math.Min(Pi2.lower - x.upper, x.lower)));
            }
            else
            {
                return new Interval(-1, 1);
            }
        }

        public Interval Sin()
        {
            return new Interval(this - Pi / 2).Cos();
        }

        public Interval Exp()
        {
            return new Interval(Math.Exp(lower), Math.Exp(upper));
        }

        public Interval Log()
        {
            float lo = lower <= 0 ? float.NegativeInfinity : Math.Log(lower);
            return new Interval(lo, Math.Log(upper));
        }

        public Interval Square()
        {
            if (upper < 0)
            {
                return new Interval(upper * upper, lower * lower);
            }

            if (lower >= 0)
            {
                return new Interval(lower * lower, upper * upper);
            }

            // The range straddles zero, so the square's minimum is 0 and its maximum comes from
            // the end with the larger magnitude: [-3,2] gives [0,9].
            return new Interval(0f, -lower > upper ? lower * lower : upper * upper);
        }

        public Interval Sqrt()
        {
            return new Interval(Math.Sqrt(lower), Math.Sqrt(upper));
        }

        public Interval Saturate()
        {
            return new Interval(Math.Saturate(lower), Math.Saturate(upper));
        }

        public static bool Compare(Interval a, Interval b, float epsilon)
        {
            return Math.Abs(a.lower - b.lower) <= epsilon && Math.Abs(a.upper - b.upper) <= epsilon;
        }

        public static bool operator ==(Interval a, Interval b)
        {
            return a.lower == b.lower && a.upper == b.upper;
        }

        public static bool operator !=(Interval a, Interval b)
        {
            return a.lower != b.lower || a.upper != b.upper;
        }

        public static Interval operator +(Interval a, Interval b)
        {
            return new Interval(a.lower + b.lower, a.upper + b.upper);
        }

        public static Interval operator -(Interval a, Interval b)
        {
            return new Interval(a.lower - b.upper, a.upper - b.lower);
        }

        public static Interval operator -(Interval a)
        {
            return new Interval(-a.upper, -a.lower);
        }

        /// <summary>
        /// Takes the minimum and maximum of the four endpoint products, keeping x1 and x2 sorted as
        /// each product arrives. For [-1,2] times [3,4], the pair starts as -4 and -3, then 6 and 8
        /// each raise x2, giving [-4,8].
        /// </summary>
        public static Interval operator *(Interval a, Interval b)
        {
            float x1 = a.lower * b.lower;
            float x2 = a.lower * b.upper;

            if (x2 < x1)
            {
                float tmp = x2;
                x2 = x1;
                x1 = tmp;
            }

            float x3 = a.upper * b.lower;

            if (x3 < x1)
            {
                x1 = x3;
            }
            else if (x2 < x3)
            {
                x2 = x3;
            }

            x3 = a.upper * b.upper;

            if (x3 < x1)
            {
                x1 = x3;
            }
            else if (x2 < x3)
            {
                x2 = x3;
            }

            return new Interval(x1, x2);
        }

        public static Interval operator *(Interval a, float b)
        {
            return b >= 0 ? new Interval(a.lower * b, a.upper * b) : new Interval(a.upper * b, a.lower * b);
        }

        public static Interval operator *(float a, Interval b)
        {
            return b * a;
        }

        public static Interval operator /(float a, Interval b)
        {
            // The reciprocal swaps the ends; this matches 1/x over the range only when b lies
            // wholly on one side of zero.
            return a >= 0 ? new Interval(a / b.upper, a / b.lower) : new Interval(a / b.lower, a / b.upper);
        }

        public static Interval operator /(Interval a, float b)
        {
            return a * (1 / b);
        }

        public static Interval operator /(Interval a, Interval b)
        {
            return a * (1 / b);
        }

        /// <summary>
        /// True only when the ranges are disjoint with a wholly below b; overlapping ranges compare
        /// false both ways.
        /// </summary>
        public static bool operator <(Interval a, Interval b)
        {
            return a.upper < b.lower;
        }

        public static bool operator >(Interval a, Interval b)
        {
            return a.lower > b.upper;
        }

        public override bool Equals(object obj)
        {
            return obj is Interval && this == (Interval)obj;
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }
}
