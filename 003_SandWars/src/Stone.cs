/*
 * Shared base for pooled stone projectiles, which are reused through Restart rather than rebuilt.
 * The constructor wraps the model in its own scene group, switches its meshes to a transparent
 * material whose alpha is bound to one shared value, and prepares a sand-puff particle burst.
 * Restart places the stone and registers it with the collision system and the scene, the first
 * time after construction or after a Remove. Remove takes it out of both, plays the burst and sets
 * KillMe. Subclasses supply the motion in Update and Commit, set velocity and active, and call
 * SetPosition to keep the scene group and collision circle in step with position.
 */
using System;
using System.Collections.Generic;
using static DalbeNo.Collide;
using Vault;
using Vault.Scene;
using Vault.Render;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using DalbeNo.Graphics;
using Microsoft.Xna.Framework.Graphics;
using MissionTester;

namespace SandWars
{
    public abstract class Stone : Projectile
    {
        protected Entity owner;
        protected Circle shape;
        private Group group;
        private Node model;
        protected Vector3 velocity;
        protected Vector3 position;
        protected Vector3 heading;
        protected bool active;
        protected ParticleSystemPackage ppStoneExplode;
        protected FloatValue alpha = new FloatValue(1.0f);

        /// <summary>
        /// KillMe is true from Remove until the next Restart.
        /// </summary>
        public bool KillMe { get; set; }
        private float thrust;
        /// <summary>
        /// True while the stone is out of the collision system and the scene. This flag keeps
        /// Restart from registering twice and Remove from removing twice.
        /// </summary>
        private bool notAdded = true;
        
        public Stone(Node model, string groupName)
        {
            this.Damage = -1;
            this.model = model;
            group = new Group(groupName);
            group.Add(this.model);
            
            // Expects the model to be a Group whose first child is an FBX model; any other layout
            // makes these casts throw.
            Model<FbxVertex> fbxModel = (Model<FbxVertex>)((Group)model).Children[0];
            foreach(Mesh<FbxVertex> mesh in fbxModel.Meshes)
            {
                mesh.material.index = Arena.Renderer.Path.GetMaterial("TransparentPhong");
                Parameters parameters = mesh.GetParameters();
                // Every mesh shares the same FloatValue object, so writing alpha.value fades the
                // whole stone at once.
                parameters["Alpha"] = this.alpha;
            }
            // Draw calls are rebuilt after the material change.
            fbxModel.UpdateDrawCalls();
            this.ppStoneExplode = new ParticleSystemPackage
            {
                ParticleData = new ParticleData(20),
                ParticleEmitter = FindEmitter.SandPuff(20),
                ParticleTexture = Arena.Content.Load<Texture2D>("ParticleTexture\\Smoke"),
            };
        }

        public virtual void Restart(Vector3 position, Vector3 direction, Entity owner, float thrust)
        {
            this.owner = owner;
            this.thrust = thrust;
            Position(position);
            KillMe = false;
            // A restarted stone stays inactive until a subclass sets active, on landing or on
            // reaching the ground surface.
            active = false;
            heading = direction;
            // The collision circle has radius 5 and is recreated on each restart.
            shape = new Circle(5.0f, new Vector2(position.x, position.y));
            shape.position = new Vector2(position.x, position.y);
            group.Local.Position = position;
            this.alpha.value = 1.0f;
            if (notAdded)
            {
                notAdded = false;
                Arena.Connect.AddObject(this, CollisionType.Dynamic);
                ((Group)Arena.Scene).Add(group);
            }
        }

        public override void Update(float elapsed)
        {

        }

        public override void Commit(float elapsed)
        {

        }

        public override void Kill()
        {

        }

        public override void Remove()
        {
            if (!notAdded)
            {
                notAdded = true;
                active = false;
                Arena.Connect.Remove(this);
                ((Group)Arena.Scene).Remove(this.group);

                // The puff is emitted at the stone's last x and y, 2 units up, with 20 particles
                // to match the 20-particle buffer.
                this.ppStoneExplode.ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation(position.x, position.y, 2f);
                this.ppStoneExplode.ParticleEmitter.BurstEmit((uint)20);
                Arena.ParticleSystemManager.Play(ppStoneExplode, ParticleSystemID.GrenadeExplosion_SmokeRandomSpread);
                KillMe = true;
            }
        }

        public void SetPosition()
        {
            // Subclasses call this after changing position; without it the drawn model and the
            // collision circle stay where they were.
            group.Local.Position = position;
            shape.position = new Vector2(position.x, position.y);
        }

        public override Shape Shape()
        {
            return (this.shape);
        }

        public override Vector3 Velocity()
        {
            return this.velocity;
        }

        public override Vector3 Position()
        {
            return this.position;
        }

        public override void Position(Vector3 position)
        {
            this.position = position;
        }

        public override Node Model
        {
            get { return this.model; }
        }

        public override Entity Owner
        {
            get { return this.owner; }
        }

        public override bool Active()
        {
            return (this.active);
        }
        public override EntityType Type()
        {
            return (EntityType.Bullet);
        }
    }
}
