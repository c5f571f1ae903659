/*
 * Concrete Value types that each hold one value and write it to an XNA EffectParameter in Bind,
 * casting vectors and matrices to XNA's own types. Each subclass overrides only the Set overload
 * for its own type, which updates the value in place and returns the same object. Any other
 * overload falls back to Value and returns a new object of the matching type, so a variable
 * assigned from Set can change type.
 */
using Xn = Microsoft.Xna.Framework;

namespace Vault.Render {
  /// <summary> A concrete class to allow us to share an implementation across multiple classes, without being dependent on one of them. </summary>
  public class ValueImplementation<T> : Value {
    public T value;
    public ValueImplementation(T x) { value = x; }
    /// <summary>
    /// Unwraps the stored value implicitly; a null wrapper throws NullReferenceException when the
    /// field is read.
    /// </summary>
    public static implicit operator T(ValueImplementation<T> x) { return x.value; }
  }

  public class IntValue : ValueImplementation<int> {
    public IntValue(int x) : base(x) { }
    override public void Bind(Microsoft.Xna.Framework.Graphics.EffectParameter parameter) { parameter.SetValue(value); }
    /// <summary>
    /// With v = v.Set(5), the same IntValue keeps 5, while v.Set(1.5f) returns a new FloatValue.
    /// </summary>
    internal override Value Set(int x) { value = x; return this; }
  }

  public class FloatValue : ValueImplementation<float> {
    public FloatValue(float x) : base(x) { }
    override public void Bind(Microsoft.Xna.Framework.Graphics.EffectParameter parameter) { parameter.SetValue(value); }
    internal override Value Set(float x) { value = x; return this; }
  }

  public class Vector2Value : ValueImplementation<Vector2> {
    public Vector2Value(Vector2 x) : base(x) { }
    /// <summary>
    /// Casts the Vault vector to XNA's Vector2 before handing it to the effect parameter.
    /// </summary>
    override public void Bind(Microsoft.Xna.Framework.Graphics.EffectParameter parameter) { parameter.SetValue((Xn.Vector2) value); }
    internal override Value Set(Vector2 x) { value = x; return this; }
  }

  public class Vector3Value : ValueImplementation<Vector3> {
    public Vector3Value(Vector3 x) : base(x) { }
    override public void Bind(Microsoft.Xna.Framework.Graphics.EffectParameter parameter) { parameter.SetValue((Xn.Vector3) value); }
    internal override Value Set(Vector3 x) { value = x; return this; }
  }

  public class Vector4Value : ValueImplementation<Vector4> {
    public Vector4Value(Vector4 x) : base(x) { }
    override public void Bind(Microsoft.Xna.Framework.Graphics.EffectParameter parameter) { parameter.SetValue((Xn.Vector4) value); }
    internal override Value Set(Vector4 x) { value = x; return this; }
  }

  public class MatrixValue : ValueImplementation<Matrix4x4> {
    public MatrixValue(Matrix4x4 x) : base(x) { }
    override public void Bind(Microsoft.Xna.Framework.Graphics.EffectParameter parameter) {
      parameter.SetValue((Xn.Matrix) value);
    }
    internal override Value Set(Matrix4x4 x) { value = x; return this; }
  }

  public class MatrixArrayValue : ValueImplementation<Matrix4x4[]> {
    public MatrixArrayValue(Matrix4x4[] x) : base(x) { }
    /// <summary>
    /// Writes matrix i into element i of the array parameter; for example, three matrices fill
    /// elements 0 to 2, and later elements are left as they were.
    /// </summary>
    override public void Bind(Microsoft.Xna.Framework.Graphics.EffectParameter parameter) {
      for (int i = 0; i < value.Length; ++i) {
        parameter.Elements[i].SetValue((Xn.Matrix) value[i]);
      }
    }
    internal override Value Set(Matrix4x4[] x) { value = x; return this; }
  }

  public class TextureValue : ValueImplementation<Microsoft.Xna.Framework.Graphics.Texture> {
    public TextureValue(Microsoft.Xna.Framework.Graphics.Texture x) : base(x) { this.value = value; }
    override public void Bind(Microsoft.Xna.Framework.Graphics.EffectParameter parameter) { parameter.SetValue(value); }
    /// <summary>
    /// The parameter named value hides the field, hence the explicit this.value.
    /// </summary>
    internal override Value Set(Microsoft.Xna.Framework.Graphics.Texture value) { this.value = value; return this; }
  }
}
