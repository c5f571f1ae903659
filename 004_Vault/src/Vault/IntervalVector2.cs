/*
 * Two-dimensional vector whose components are Interval values, with arithmetic done component by
 * component through Interval's own operators. Dot, NormSquared and Norm are built from those
 * operators, and the implicit conversion lets plain Vector2 values join the same expressions. The
 * == operator demands exact equality of both components, while Compare accepts a per-component
 * epsilon.
 */
using Xn = Microsoft.Xna.Framework;

namespace Vault {
  public struct IntervalVector2 {
    public Interval x, y;

    public IntervalVector2(Interval x, Interval y) {
      this.x = x;
      this.y = y;
    }

    public static IntervalVector2 operator+(IntervalVector2 a, IntervalVector2 b) {
      return new IntervalVector2(a.x + b.x, a.y + b.y);
    }

    public static IntervalVector2 operator-(IntervalVector2 a, IntervalVector2 b) {
      return new IntervalVector2(a.x - b.x, a.y - b.y);
    }

    public static IntervalVector2 operator-(IntervalVector2 a) {
      return new IntervalVector2(-a.x, -a.y);
    }

    public static IntervalVector2 operator*(IntervalVector2 a, Interval k) {
      return new IntervalVector2(a.x * k, a.y * k);
    }

    public static IntervalVector2 operator*(Interval k, IntervalVector2 a) {
      return a * k;
    }

    public static IntervalVector2 operator/(IntervalVector2 a, Interval k) {
      return new IntervalVector2(a.x / k, a.y / k);
    }

    public static bool operator==(IntervalVector2 a, IntervalVector2 b) {
      return a.x == b.x && a.y == b.y;
    }

    public static bool operator!=(IntervalVector2 a, IntervalVector2 b) {
      return !(a == b);
    }

    public static bool Compare(IntervalVector2 a, IntervalVector2 b, float epsilon) {
      return Interval.Compare(a.x, b.x, epsilon) && Interval.Compare(a.y, b.y, epsilon);
    }

    public Interval Dot(IntervalVector2 a) {
      return x * a.x + y * a.y;
    }

    /// <summary>
    /// Rotates by a quarter turn, so (x, y) becomes (-y, x); for example (3, 4) becomes (-4, 3).
    /// </summary>
    public IntervalVector2 Perpendicular() {
      return new IntervalVector2(-y, x);
    }

    /// <summary>
    /// Uses Interval.Square for each component, then Norm takes the interval square root of the
    /// sum.
    /// </summary>
    public Interval NormSquared() {
      return x.Square() + y.Square();
    }

    public Interval Norm() {
      return this.NormSquared().Sqrt();
    }

    /// <summary>
    /// Scales a plain Vector2 by an interval without converting the vector to IntervalVector2
    /// first.
    /// </summary>
    public static IntervalVector2 Multiply(Vector2 a, Interval b) {
      return new IntervalVector2(a.x * b, a.y * b);
    }

    public static implicit operator IntervalVector2(Vector2 v) {
      return new IntervalVector2((Interval) v.x, (Interval) v.y);
    }

    /// <summary>
    /// Only a boxed IntervalVector2 passes the type test, so null and other types compare unequal.
    /// </summary>
    public override bool Equals(object obj) {
      return obj is IntervalVector2 && this == (IntervalVector2) obj;
    }

    /// <summary>
    /// A constant hash gives every value the same code, so values equal under Equals always share a
    /// hash.
    /// </summary>
    public override int GetHashCode() {
      return 0;
    }
  }
}
