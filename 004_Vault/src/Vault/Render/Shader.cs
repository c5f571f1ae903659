/*
 * Wraps an XNA Effect and one of its techniques, caching each effect parameter under a Handle
 * built from its name. Begin makes the technique current and returns the pass count, and BeginPass
 * applies one pass and records its index. Apply binds a Parameters set into the cached effect
 * parameters and then reapplies that recorded pass through Commit. SelectSpecialisation picks a
 * variant whose integer key values agree with the given parameters.
 */
using System;
using System.Linq;
using Xna = Microsoft.Xna.Framework;
using XnaGraphics = Microsoft.Xna.Framework.Graphics;

namespace Vault.Render {
    /// <summary>Represent graphics API state </summary>
    public class Shader {
        private XnaGraphics.Effect                   effect;
        private XnaGraphics.EffectTechnique          technique;
        /// <summary>
        /// Index of the pass last applied by BeginPass; Commit reapplies this pass, which starts at
        /// 0.
        /// </summary>
        private int                                  pass;
        private SmallSet<Handle, XnaGraphics.EffectParameter> parameters = new SmallSet<Handle, XnaGraphics.EffectParameter>();

        internal struct Specialisation {
            public SmallSet<Handle, IntValue> key;
            public Shader                     shader;
            public Specialisation(SmallSet<Handle, IntValue> key, Shader shader) {
                this.key    = key;
                this.shader = shader;
            }
        }
        internal System.Collections.Generic.List<Specialisation> specialisations = new System.Collections.Generic.List<Specialisation>();

        public Shader(XnaGraphics.Effect effect, XnaGraphics.EffectTechnique technique) {
            this.effect    = effect;
            this.technique = technique;

            foreach (XnaGraphics.EffectParameter effectParameter in effect.Parameters) {
                parameters.Insert((Handle) effectParameter.Name, effectParameter);
            }
        }

        /// <summary>
        /// The returned count bounds the pass indices callers may pass to BeginPass.
        /// </summary>
        public int Begin(bool saveState) {
            effect.CurrentTechnique = technique;
            return technique.Passes.Count;
        }

        public void End() {
        }

        public void BeginPass(int pass) {
            technique.Passes[this.pass = pass].Apply();
        }

        public void EndPass(int pass) {
        }

        public void Apply(Parameters input) {
          parameters.Union<Parameter>(input, (XnaGraphics.EffectParameter effectParameter, Parameter parameter) => parameter.Bind(effectParameter));
          // XNA uploads parameter values to the device when a pass is applied, so the current pass
          // is applied again after binding.
          Commit();
        }

        public void Commit() {
            technique.Passes[pass].Apply();
        }

        public SmallSet<Handle, XnaGraphics.EffectParameter> Parameters { get { return parameters; } }

        /// <summary>
        /// Tries specialisations in list order, and the first that matches wins; if none matches,
        /// this shader is returned. A match needs every visited pair to agree and the lambda to
        /// have run once per key entry. For example, with key {mode=1, lights=2} and parameters
        /// mode=1, lights=3, match becomes false and the next specialisation is tried.
        /// </summary>
        internal Shader SelectSpecialisation(SmallSet<Handle, Value> parameters) {
            foreach (Specialisation s in specialisations) {
                int count     = 0;
                bool match       = true;

                parameters.Union<IntValue>(s.key, (x, y) => {
                        IntValue intValue = x as IntValue;
                        // A parameter that is not an IntValue is counted but never clears match.
                        if (intValue is IntValue && intValue.value != y.value) {
                            match = false;
                        }
                        ++count;
                    });

                if (match && count == s.key.Keys.Count) {
                    return s.shader;
                }
            }

            return this;
        }
    }
}
