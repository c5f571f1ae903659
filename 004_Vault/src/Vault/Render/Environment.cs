/*
 * Pairs named inputs and outputs, each kept in a SmallSet under a Handle, with external parameter
 * sets. Bind pushes Parameters into the input variables, and Apply writes each output variable
 * into the matching effect parameter of a Shader. Value is the shared base type: its Set overloads
 * build a new typed value, and subclasses may return themselves instead.
 */
using System;
using System.Linq;
using Xna = Microsoft.Xna.Framework;
using XnaGraphics = Microsoft.Xna.Framework.Graphics;

namespace Vault.Render {
    /// <summary>
    /// Contains thread-local data on what the configuration is supposed to be at a particular moment.
    /// </summary>
    public class Environment {
        /// <summary>
        /// Output variables are Values, so Apply can ask each one to write itself into an XNA
        /// effect parameter.
        /// </summary>
        public abstract class OutputVariable : Value {
        }

        public interface InputVariable {
            void Bind(Value value);
        }

        /// <summary>
        /// Inputs receive values through Bind, and outputs are read back through Parameters.
        /// </summary>
        protected SmallSet<Handle, InputVariable > inputs  = new SmallSet<Handle, InputVariable>();
        protected SmallSet<Handle, OutputVariable> outputs = new SmallSet<Handle, OutputVariable>();

        public virtual void Bind(Parameters parameters) {
            inputs.Union<Parameter>(parameters, (x, y) => x.Bind(y));
        }

        public virtual void Apply(Shader shader) {
            // basically a union, using custom lambda instead of values, because the x needs a
            // conversion from XnaGraphics.EffectParameter to OutputVariable concrete class.
            outputs.Union(shader.Parameters, (x, y) => x.Bind(y));
        }

        public SmallSet<Handle, Environment.OutputVariable> Parameters { get { return outputs; } }
    }

    public class Value {
        /// <summary>
        /// Each base overload returns a fresh object of the matching type, so callers must keep the
        /// returned Value rather than the one they called Set on.
        /// </summary>
        internal virtual Value Set(int x) {
            return new IntValue(x);
        }

        internal virtual Value Set(float x) {
            return new FloatValue(x);
        }

        internal virtual Value Set(Vector2 x) {
            return new Vector2Value(x);
        }
        internal virtual Value Set(Vector3 x) {
            return new Vector3Value(x);
        }
        internal virtual Value Set(Vector4 x) {
            return new Vector4Value(x);
        }
        internal virtual Value Set(Matrix4x4 x) {
            return new MatrixValue(x);
        }
        internal virtual Value Set(Matrix4x4[] x) {
            return new MatrixArrayValue(x);
        }
        internal virtual Value Set(XnaGraphics.Texture x) {
            return new TextureValue(x);
        }

        /// <summary>
        /// A plain Value writes nothing to the parameter.
        /// </summary>
        public virtual void Bind(XnaGraphics.EffectParameter parameter) {}
    }
}
