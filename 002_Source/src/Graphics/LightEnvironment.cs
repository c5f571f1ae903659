/*
 * Publishes one light's values as named output variables in a shared outputs set, under a prefix
 * built from the light index. The shadow maps, matrices and planes live in fixed value objects
 * that the variables hold, so setting a property changes what the next Bind pushes without
 * touching the set. SetLight merges a light's parameters into the outputs by walking both key
 * lists together, updating keys that already exist and inserting the rest. The constructor merges
 * default directional, omni and spot lights so their parameter names exist from the start.
 */
using Vault;
using Vault.Render;

using XTexture = Microsoft.Xna.Framework.Graphics.Texture;
using XEffectParameter = Microsoft.Xna.Framework.Graphics.EffectParameter;
using InputVariable = Vault.Render.Environment.InputVariable;
using OutputVariable = Vault.Render.Environment.OutputVariable;

namespace DalbeNo.Graphics
{
    public class LightEnvironment
    {
        public XTexture ShadowMap
        {
            // The getter and setter reach the held value object directly, so every variable made
            // from it sees the change.
            get { return ((ValueImplementation<XTexture>)shadowMap).value; }
            set { ((ValueImplementation<XTexture>)shadowMap).value = value; }
        }

        public XTexture OmniShadowMap
        {
            get { return ((ValueImplementation<XTexture>)omniShadowMap).value; }
            set { ((ValueImplementation<XTexture>)omniShadowMap).value = value; }
        }

        public Matrix4x4 View
        {
            // Only setters exist; the values are read back solely through the output variables.
            set { ((ValueImplementation<Matrix4x4>)view).value = value; }
        }

        public Matrix4x4 Projection
        {
            set { ((ValueImplementation<Matrix4x4>)projection).value = value; }
        }

        public Matrix4x4 ViewProjection
        {
            set { ((ValueImplementation<Matrix4x4>)viewProjection).value = value; }
        }

        public float NearPlane
        {
            set { ((ValueImplementation<float>)nearPlane).value = value; }
        }

        public float FarPlane
        {
            set { ((ValueImplementation<float>)farPlane).value = value; }
        }

        /// <summary>
        /// Wraps a value in a variable that holds the object itself, so later changes to the value
        /// are seen.
        /// </summary>
        private ValueVariable CreateVariable(Vault.Render.Value value)
        {
            ValueVariable variable = new ValueVariable();
            variable.Set(value);
            return variable;
        }

        // Outputs
        private TextureValue shadowMap = new TextureValue(null);
        private TextureValue omniShadowMap = new TextureValue(null);
        private MatrixValue view = new MatrixValue(Matrix4x4.Identity);
        private MatrixValue projection = new MatrixValue(Matrix4x4.Identity);
        private MatrixValue viewProjection = new MatrixValue(Matrix4x4.Identity);
        private FloatValue nearPlane = new FloatValue(0.0f);
        private FloatValue farPlane = new FloatValue(0.0f);

        private string lightPrefix;
        private SmallSet<Handle, InputVariable> inputs;
        private SmallSet<Handle, OutputVariable> outputs;

        public LightEnvironment(int index, SmallSet<Handle, InputVariable> inputs, SmallSet<Handle, OutputVariable> outputs)
        {
            // For example, index 2 gives names such as "Light2_ShadowMap".
            this.lightPrefix = "Light" + index + "_";
            this.inputs = inputs;
            this.outputs = outputs;

            outputs.Insert(lightPrefix + "ShadowMap", CreateVariable(shadowMap));
            outputs.Insert(lightPrefix + "OmniShadowMap", CreateVariable(omniShadowMap));
            outputs.Insert(lightPrefix + "View", CreateVariable(view));
            outputs.Insert(lightPrefix + "Projection", CreateVariable(projection));
            outputs.Insert(lightPrefix + "ViewProjection", CreateVariable(viewProjection));
            outputs.Insert(lightPrefix + "NearPlane", CreateVariable(nearPlane));
            outputs.Insert(lightPrefix + "FarPlane", CreateVariable(farPlane));

            SetLight(new DirectionalLight("default").GetParameters());
            SetLight(new OmniLight("default").GetParameters());
            SetLight(new SpotLight("default").GetParameters());
        }

        public void SetLight(Vault.Render.Parameters parameters)
        {
            int i = 0, j = 0;
            // The walk assumes both key lists are in ascending order. For parameters [A, C] and
            // outputs [B, C]: A is less than B, so A is inserted and i becomes 1. The insert puts
            // A at position 0, so C is then compared with A and then B, moving j forward each
            // time, and finally matches C, which is overwritten.
            while (i < parameters.Keys.Count && j < outputs.Keys.Count)
            {
                int c = parameters.Keys[i].CompareTo(outputs.Keys[j]);
                if (c < 0)
                {
                    Set(Add(parameters.Keys[i]), parameters.Values[i]);
                    ++i;
                }
                else if (c > 0)
                {
                    ++j;
                }
                else
                {
                    Set(outputs.Keys[j], parameters.Values[i]);
                    ++i;
                    ++j;
                }
            }

            // Once the outputs run out, every remaining parameter is new and gets inserted.
            while (i < parameters.Keys.Count)
            {
                Set(Add(parameters.Keys[i]), parameters.Values[i]);
                ++i;
            }
        }

        private void Set(Handle handle, Vault.Render.Value value)
        {
            // The key is always present here, because it either just matched or was just inserted.
            int index = outputs.Find(handle);
            (outputs.Values[index] as ValueVariable).Set(value);
        }

        private Handle Add(Handle handle)
        {
            // A new variable holds no value until Set is called right after.
            outputs.Insert(handle, new ValueVariable());
            return handle;
        }

        /// <summary>
        /// Forwards Bind to whatever Value it currently holds, so swapping the value changes its
        /// output without re-registering it.
        /// </summary>
        private class ValueVariable : OutputVariable
        {
            public void Set(Value x)
            {
                this.value = x;
            }

            public override void Bind(XEffectParameter x)
            {
                this.value.Bind(x);
            }

            private Value value;
        }
    }
}
