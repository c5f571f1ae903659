/*
 * Draws one mesh with one shader by matching shader parameters against environment and mesh
 * parameters and keeping the matches as two binding lists. Update refills both lists: it resets
 * their counts and passes BindEnvironmentParameter and BindMeshParameter to Union. Begin opens
 * pass 0 and commits the environment bindings. Execute commits the mesh bindings, commits the
 * shader and draws. End closes the pass. Each commit first writes the mesh's World matrix into the
 * RenderContext, so calls go Begin, then Execute or Commit per draw, then End.
 */
using System;
using System.Collections.Generic;

using Vault;
using Vault.Render;
using Vault.Scene;

using VEnvironment = Vault.Render.Environment;
using XTexture = Microsoft.Xna.Framework.Graphics.Texture;
using XEffectParameter = Microsoft.Xna.Framework.Graphics.EffectParameter;
using OutputVariable = Vault.Render.Environment.OutputVariable;

namespace DalbeNo.Graphics
{
    public class DrawCall : Vault.Render.DrawCall
    {
        // Parameter bindings
        private delegate void MeshParameterBinder(XEffectParameter effectParameter, Vault.Render.Parameter renderParameter);
        private delegate void EnvironmentParameterBinder(XEffectParameter effectParameter, OutputVariable outputVariable);
	
        /// <summary>
        /// Pairs one render parameter with the effect parameter it feeds. Because this is a struct,
        /// list entries are copies, so changing one means reading it, editing it and storing it
        /// back.
        /// </summary>
        private struct ParameterBinding
        {
            public ParameterBinding(Vault.Render.Parameter renderParameter, XEffectParameter effectParameter)
            {
                this.renderParameter = renderParameter;
                this.effectParameter = effectParameter;
            }

            // Commits the value of render parameter to an effect parameter.
            public void Bind()
            {
                this.renderParameter.Bind(effectParameter);
            }

            public Vault.Render.Parameter renderParameter;
            public XEffectParameter effectParameter;
        };

        /// <summary>
        /// The context comes from an as-cast, so it is null when the environment is not a
        /// RenderContext, and Commit reads it on every call. Update runs before the binder fields
        /// are set; it passes the methods directly, so it does not depend on those fields.
        /// </summary>
        public DrawCall(Vault.Render.Mesh mesh, Vault.Render.Shader shader, VEnvironment environment, int index)
            : base(index)
        {
            this.mesh = mesh;
            this.shader = shader;

            context = environment as RenderContext;

            // Building the bindings here means Begin can run straight after construction.
            Update(environment);

            // Create the parameter binders
            meshParameterBinder = new MeshParameterBinder(BindMeshParameter);
            environmentParameterBinder = new EnvironmentParameterBinder(BindEnvironmentParameter);
        }

        // Re-create the parameter bindings
        public void Update(VEnvironment environment)
        {
            // Reset binding count
            environmentBindingCount = 0;
            // Only the counts are reset; the lists keep their slots, so a rebuild overwrites old
            // entries instead of allocating new ones.
            meshBindingCount = 0;

            // Get the world matrix or use identity if none is already attached
            Vault.Render.Parameters meshParameters = mesh.GetParameters();
            // A negative index means the mesh has no World parameter, and the shared identity
            // matrix is used instead.
            int k = meshParameters.Find("World");
            if (k >= 0)
            {
                world = meshParameters.Values[k];
            }
            else
            {
                world = worldIdentity;
            }

            // Bind the parameters of the mesh
            // Bind the parameters of the shader
            shader.Parameters.Union<OutputVariable>(environment.Parameters, BindEnvironmentParameter);
            // Environment matches are bound first and mesh matches second. The WorldViewProjection
            // and WorldView outputs below go into the mesh list, so they are pushed again on every
            // Execute together with that mesh's world matrix, not only once in Begin.
            shader.Parameters.Union<Vault.Render.Parameter>(mesh.GetParameters(), BindMeshParameter);

            k = environment.Parameters.Find("WorldViewProjection");
            if (k >= 0)
            {
                OutputVariable outputVariable = environment.Parameters.Values[k];
                k = shader.Parameters.Find("WorldViewProjection");
                if (k >= 0)
                {
                    // The environment output is converted to a Value and bound like a mesh
                    // parameter, taking the next mesh slot.
                    BindMeshParameter(shader.Parameters.Values[k], (Vault.Render.Value)outputVariable);
                }
            }

            k = environment.Parameters.Find("WorldView");
            if (k >= 0)
            {
                OutputVariable outputVariable = environment.Parameters.Values[k];
                k = shader.Parameters.Find("WorldView");
                if (k >= 0)
                {
                    BindMeshParameter(shader.Parameters.Values[k], (Vault.Render.Value)outputVariable);
                }
            }
        }

        // DrawCall
        public override void Begin()
        {
            // Only pass 0 is used; any other passes in the shader are never begun.
            shader.Begin(false);
            shader.BeginPass(0);

            // Commit the environment parameters.
            Commit(environmentBindings, environmentBindingCount);
        }

        public override void Execute()
        {
            // Commit mesh specific parameters
            Commit(meshBindings, meshBindingCount);

            // Commit the mesh
            shader.Commit();
            mesh.Draw();
        }

        /// <summary>
        /// Same as Execute but without drawing, for callers that issue the draw themselves between
        /// Begin and End.
        /// </summary>
        public void Commit()
        {
            // Commit mesh specific parameters
            Commit(meshBindings, meshBindingCount);

            // Commit the changes to the shader
            shader.Commit();
        }

        public override void End()
        {
            shader.EndPass(0);
            shader.End();
        }

        private void Commit(List<ParameterBinding> bindings, int count)
        {
            // world must hold a MatrixValue for this cast to produce a matrix.
            context.World = (world.value as MatrixValue).value;

            // Commit the bindings
            for (int k = 0; k < count; k++)
            {
                bindings[k].Bind();
            }
        }

        private void BindMeshParameter(XEffectParameter effectParameter, Vault.Render.Parameter renderParameter)
        {
            // The list grows by one only when the count has caught up with it. For example, with 3
            // slots and a count of 3 a slot is added, then index 3 is overwritten and the count
            // becomes 4.
            if (meshBindings.Count <= meshBindingCount)
            {
                meshBindings.Add(new ParameterBinding());
            }
            meshBindings[meshBindingCount] = new ParameterBinding(renderParameter, effectParameter);

            ++meshBindingCount;
        }

        private void BindEnvironmentParameter(XEffectParameter effectParameter, OutputVariable outputVariable)
        {
            if (environmentBindings.Count <= environmentBindingCount)
            {
                // A new slot gets its own Parameter object, so later reuse only changes that
                // object's value and does not allocate.
                environmentBindings.Add(new ParameterBinding(new Vault.Render.Parameter(), null));
            }

            ParameterBinding binding = environmentBindings[environmentBindingCount];
            binding.effectParameter = effectParameter;
            binding.renderParameter.value = outputVariable;
            // The edited copy must be stored back, or the new effect parameter would be lost.
            environmentBindings[environmentBindingCount] = binding;
            ++environmentBindingCount;
        }

        // Mesh
        private Vault.Render.Mesh mesh;

        // Shader
        private Vault.Render.Shader shader;

        // Environment ParameterBinding's
        private List<ParameterBinding> environmentBindings = new List<ParameterBinding>();
        private int environmentBindingCount;

        // Mesh ParameterBinding's
        private List<ParameterBinding> meshBindings = new List<ParameterBinding>();
        private int meshBindingCount;

        // World
        private static Vault.Render.Parameter worldIdentity = new MatrixValue(Matrix4x4.Identity);
        private Vault.Render.Parameter world;

        // Parameter binders
        private MeshParameterBinder meshParameterBinder;
        private EnvironmentParameterBinder environmentParameterBinder;
        
        // RenderContext
        private RenderContext context;
    }
}
