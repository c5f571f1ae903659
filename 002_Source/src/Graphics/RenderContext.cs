/*
 * Render environment exposing world, view and projection matrices, a light environment and a time
 * value. The matrices live inside a MatrixEnvironment built on the base class's outputs. The light
 * environment gets the inputs and outputs. The time value is wrapped in a FloatVariable and added
 * to the outputs as "Time", to be written into effect parameters when bound.
 */
namespace DalbeNo.Graphics
{
    using Microsoft.Xna.Framework.Graphics;
    using Vault;
    using Vault.Render;

    public class RenderContext : Environment
    {
        MatrixEnvironment matrixEnvironment;
        LightEnvironment lightEnvironment;

        public Matrix4x4 World
        {
            get { return matrixEnvironment.world.matrix; }
            set { matrixEnvironment.world.matrix = value; }
        }

        public Matrix4x4 View
        {
            get { return matrixEnvironment.view.matrix; }
            set { matrixEnvironment.view.matrix = value; }
        }
        
        public Matrix4x4 Projection
        {
            get { return matrixEnvironment.projection.matrix; }
            set { matrixEnvironment.projection.matrix = value; }
        }

        public float Time
        {
            get { return time.value; }
            set { time.value = value; }
        }

        public LightEnvironment Light
        {
            get { return lightEnvironment; }
        }

        /// <summary>
        /// Initialized at declaration, so it already exists when the constructor passes it to the
        /// output variable.
        /// </summary>
        FloatValue time = new FloatValue(0.0f);

        public RenderContext()
        {
            matrixEnvironment = new MatrixEnvironment(outputs);
            lightEnvironment = new LightEnvironment(0, inputs, outputs);

            outputs.Insert("Time", new FloatVariable(time));
        }

        class FloatVariable : OutputVariable
        {
            FloatValue floatValue;

            public FloatVariable(FloatValue floatValue)
            {
                this.floatValue = floatValue;
            }

            /// <summary>
            /// Writes the wrapped value into the effect parameter when this output is bound.
            /// </summary>
            public override void Bind(Microsoft.Xna.Framework.Graphics.EffectParameter parameter)
            {
                parameter.SetValue(floatValue.value);
            }
        }
    }
}
