/*
 * Defines scene lights that pass their state to shaders through a per-light Parameters collection
 * keyed by "Light0_" handles. Each light keeps its values in small value objects, registers them
 * under handles in its constructors, and exposes them through properties. The copy constructors
 * build new value objects and register them again, so a clone's fields are not its source's
 * objects. Update takes the parent transform and derives the world matrix, position and direction
 * from it. Each override fills its own values before delegating to its base.
 */
using Microsoft.Xna.Framework.Graphics;
using Vault;
using Vault.Render;
using Vault.Scene;

namespace DalbeNo.Graphics
{
    public abstract class Light : Vault.Scene.Light
    {
        /// <summary>
        /// The numeric value of each member goes to shaders as Light0_Type, so Omni is 1, Spot 2
        /// and Directional 3. Reordering the members changes what shaders receive.
        /// </summary>
        protected enum Type
        {
            None,
            Omni,
            Spot,
            Directional,
        }

        protected Parameters parameters = new Parameters();

        protected Light(string name, Light.Type type)
            : base(name)
        {
            // Field initializers run before this body, so color, castShadows and world already
            // hold their defaults when registered here. Derived-class fields such as direction are
            // likewise set before this base constructor runs.
            this.parameters[(Handle)"Light0_Type"] = new IntValue((int)type);
            this.parameters[(Handle)"Light0_Color"] = color;
            this.parameters[(Handle)"Light0_CastShadows"] = castShadows;
            this.parameters[(Handle)"Light0_World"] = world;
        }

        protected Light(Light light)
            : base(light.Name)
        {
            this.color = new Vector4Value(light.color.value);
            this.castShadows = new IntValue(light.castShadows.value);
            this.world = new MatrixValue(light.world.value);
            // Light0_Type comes from the copied collection and is not registered again. The three
            // lines below replace the entries for the handles whose value objects were just
            // recreated.
            this.parameters = new Parameters(light.parameters);
            this.parameters[(Handle)"Light0_Color"] = color;
            this.parameters[(Handle)"Light0_CastShadows"] = castShadows;
            this.parameters[(Handle)"Light0_World"] = world;
        }

        public override Parameters GetParameters()
        {
            return parameters;
        }

        public override void Update(Transform parent)
        {
            // Overrides set their own values first and call this last, so after any Update world
            // holds the parent's full matrix.
            this.world.value = parent.ToMatrix();
        }

        private Vector4Value color = new Vector4Value(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
        public Vector4 Color 
        {
            get { return this.color.value; }
            set { this.color.value = value; }
        }

        private IntValue castShadows = new IntValue(1);
        public bool CastShadows 
        {
            // Any nonzero stored value reads as true. The setter writes only 1 or 0, and the
            // default of 1 makes new lights cast shadows.
            get { return this.castShadows.value != 0; }
            set { this.castShadows.value = value ? 1 : 0; }
        }

        private MatrixValue world = new MatrixValue(Matrix4x4.Identity);
        public Matrix4x4 World { get { return this.world.value; } }
    }

    public class DirectionalLight : Light
    {
        public DirectionalLight(string name)
            : base(name, Type.Directional)
        {
            parameters[(Handle)"Light0_Direction"] = direction;
        }

        public DirectionalLight(DirectionalLight light)
            : base(light)
        {
            this.direction = new Vector4Value(light.direction.value);
            this.parameters[(Handle)"Light0_Direction"] = direction;
        }

        /// <summary>
        /// The cloner argument is not used; the copy constructor does the whole copy.
        /// </summary>
        public override Node Clone(object cloner)
        {
            return new DirectionalLight(this);
        }

        public override void Update(Transform parent)
        {
            // Uses the third row of the parent's orientation as the direction, with w = 0 so it is
            // a vector rather than a point. Before the first Update the default (0, 0, 1, 0)
            // applies.
            direction.value = new Vector4(parent.Orientation.m31, parent.Orientation.m32, parent.Orientation.m33, 0.0f);
            
            base.Update(parent);
        }

        private Vector4Value direction = new Vector4Value(new Vector4(0.0f, 0.0f, 1.0f, 0.0f));
    }

    public abstract class PointLight : Light
    {
        protected PointLight(string name, Light.Type type)
            : base(name, type)
        {
            this.parameters[(Handle)"Light0_Range"] = range;
            this.parameters[(Handle)"Light0_Attenuation"] = attenuation;
            this.parameters[(Handle)"Light0_NearClipPlane"] = nearClipPlane;
            this.parameters[(Handle)"Light0_Position"] = position;
        }

        protected PointLight(PointLight light)
            : base(light)
        {
            this.attenuation = new FloatValue(light.Attenuation);
            this.range = new FloatValue(light.Range);
            this.nearClipPlane = new FloatValue(light.NearClipPlane);
            this.position = new Vector4Value(light.position.value);
            this.parameters[(Handle)"Light0_Range"] = range;
            this.parameters[(Handle)"Light0_Attenuation"] = attenuation;
            this.parameters[(Handle)"Light0_NearClipPlane"] = nearClipPlane;
            this.parameters[(Handle)"Light0_Position"] = position;
        }

        public float Range 
        {
            get { return this.range.value; }
            set { this.range.value = value; }
        }

        public float NearClipPlane
        {
            get { return this.nearClipPlane.value; }
            set { this.nearClipPlane.value = value; }
        }

        public float Attenuation 
        {
            get { return this.attenuation.value; }
            set { this.attenuation.value = value; }
        }

        public override void Update(Transform parent)
        {
            // w = 1 marks a point. The field's default has w = 0 until the first Update runs.
            position.value = new Vector4(parent.Position.x, parent.Position.y, parent.Position.z, 1.0f);

            base.Update(parent);
        }

        private FloatValue attenuation = new FloatValue(0.0f);
        private FloatValue range = new FloatValue(100.0f);
        private FloatValue nearClipPlane = new FloatValue(1.0f);
        private Vector4Value position = new Vector4Value(new Vector4(0.0f, 0.0f, 0.0f, 0.0f));
    }

    public class SpotLight : PointLight
    {
        /// <summary>
        /// Cone angles are full angles in radians but stored as the cosine of the half angle.
        /// Setting 1.5708 stores cos(0.7854) ≈ 0.7071, and the getter returns 2 * acos(0.7071) ≈
        /// 1.5708. Values outside 0 to 2π do not round-trip, because acos returns only 0 to π.
        /// </summary>
        public float InnerCone { get { return Math.Acos(this.innerCone.value) * 2.0f; } set { this.innerCone.value = Math.Cos(value / 2.0f); } }
        public float OuterCone { get { return Math.Acos(this.outerCone.value) * 2.0f; } set { this.outerCone.value = Math.Cos(value / 2.0f); } }
        public float ConeFalloff { get { return this.coneFalloff.value; } set { this.coneFalloff.value = value; } }

        public SpotLight(string name)
            : base(name, Type.Spot)
        {
            this.parameters[(Handle)"Light0_InnerCone"] = innerCone;
            this.parameters[(Handle)"Light0_OuterCone"] = outerCone;
            this.parameters[(Handle)"Light0_ConeFalloff"] = coneFalloff;
            this.parameters[(Handle)"Light0_Direction"] = direction;
        }

        public SpotLight(SpotLight light)
            : base(light)
        {
            this.innerCone = new FloatValue(light.innerCone.value);
            this.outerCone = new FloatValue(light.outerCone.value);
            this.coneFalloff = new FloatValue(light.ConeFalloff);
            this.direction = new Vector4Value(light.direction.value);
            this.parameters[(Handle)"Light0_InnerCone"] = innerCone;
            this.parameters[(Handle)"Light0_OuterCone"] = outerCone;
            this.parameters[(Handle)"Light0_ConeFalloff"] = coneFalloff;
            this.parameters[(Handle)"Light0_Direction"] = direction;
        }

        public override Node Clone(object cloner)
        {
            return new SpotLight(this);
        }

        public override void Update(Transform parent)
        {
            // SpotLight derives from PointLight, not DirectionalLight, so it repeats the direction
            // step here. PointLight.Update then sets the position, and Light.Update sets the world
            // matrix.
            direction.value = new Vector4(parent.Orientation.m31, parent.Orientation.m32, parent.Orientation.m33, 0.0f);

            base.Update(parent);
        }

        private FloatValue innerCone = new FloatValue(Math.Cos(0.0f));
        /// <summary>
        /// Stored as a cosine like innerCone, so OuterCone reads back as about 1.5708. InnerCone,
        /// stored from cos(0) = 1, reads back as 0.
        /// </summary>
        private FloatValue outerCone = new FloatValue(Math.Cos(0.7853982f));
        private FloatValue coneFalloff = new FloatValue(1.0f);
        private Vector4Value direction = new Vector4Value(new Vector4(0.0f, 0.0f, 1.0f, 0.0f));
    }

    public class OmniLight : PointLight
    {
        /// <summary>
        /// Adds no parameters of its own; only the Omni type separates it from the PointLight base.
        /// </summary>
        public OmniLight(string name)
            : base(name, Type.Omni)
        {
        }

        public OmniLight(OmniLight light)
            : base(light)
        {
        }

        public override Node Clone(object cloner)
        {
            return new OmniLight(this);
        }
    }
}
