/*
 * Wraps a render Value so that it can be set from several types and bound to an XNA effect
 * parameter; implicit conversions let a Parameter and a Value stand in for each other.
 */
using Graphics = Microsoft.Xna.Framework.Graphics;

namespace Vault.Render
{
    public class Parameter
    {
        public Value value = new Value();

        public void Set(int x)
        {
            // Stores what Value.Set returns, so the update is kept whether Set works in place or
            // yields a new value.
            value = value.Set(x);
        }
        
        public void Set(float x)
        {
            value = value.Set(x);
        }
        
        public void Set(Vector2 x)
        {
            value = value.Set(x);
        }

        public void Set(Vector3 x)
        {
            value = value.Set(x);
        }

        public void Set(Vector4 x)
        {
            value = value.Set(x);
        }

        public void Set(Graphics.Texture texture)
        {
            value = value.Set(texture);
        }

        public void Set(Matrix4x4 x)
        {
            value = value.Set(x);
        }

        public void Bind(Graphics.EffectParameter parameter)
        {
            value.Bind(parameter);
        }

        public static implicit operator Value(Parameter x)
        {
            return x.value;
        }

        public static implicit operator Parameter(Value x)
        {
            return new Parameter(){ value = x };
        }
    }
}
