/*
 * An invisible flame projectile that lives only briefly. It has no scene model and exists only as
 * a growing collision circle that deals 0.5 damage. All motion happens in Commit, which moves it
 * by its velocity, widens the circle and counts down its lifetime. When the lifetime goes below
 * zero, the flame takes itself out of the collision system and reports itself inactive.
 */
using System;
using System.Collections.Generic;
using Vault;
using Vault.Scene;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using static DalbeNo.Collide;
using Microsoft.Xna.Framework.Graphics;
using DalbeNo.Graphics;
using MissionTester;

namespace SandWars
{
    public class Flame : Projectile
    {
        private const float Radius = 1.0f;

        private Entity owner;
        Vector3 position;
        Vector3 velocity;
        Vector3 heading;
        float timeToLive;
        private Circle shape;
        bool active = true;

        public Flame( Vector3 position, Vector3 velocity, Vector3 heading, Entity owner, float timeToLive) : base()
        {
            this.position = position;
            this.velocity = velocity;
            this.heading = heading;
            this.owner = owner;
            this.timeToLive = timeToLive;
            this.shape = new Circle(Radius);
            this.Damage = 0.5f;
        }
       
        public override EntityType Type()
        {
            return EntityType.Bullet;
        }
        
        public override bool Active()
        {
            return active;
        }

        public override Vector3 Position()
        {
            return position;
        }

        public override void Position(Vector3 position)
        {
            this.position = position;
        }

        public override Vector3 Velocity()
        {
            return this.velocity;
        }

        public void Velocity(Vector3 velocity)
        {
            this.velocity = velocity;
        }

        public Vector3 Heading()
        {
            return this.heading;
        }

        public void Heading(Vector3 heading)
        {
            this.heading = heading;
        }

        public override DalbeNo.Collide.Shape Shape()
        {
            // The circle's position is refreshed from the 3D position on each request, using only
            // x and y.
            this.shape.position = new Vector2(this.position.x, this.position.y);
            return this.shape;
        }

        public override void Update(float elapsedSeconds)
        {
        }

        public override void Commit(float elapsedSeconds)
        {
            // The radius grows by 6 units per second, so after 0.5 s it is 1 + 3 = 4.
            this.shape.radius += elapsedSeconds * 6.0f;
            this.position += this.velocity * elapsedSeconds;
            this.timeToLive -= elapsedSeconds;

            // A lifetime of exactly zero still keeps the flame for one more commit; removal needs
            // a negative value.
            if (this.timeToLive < 0)
            {
                Remove();
            } 
        }

        public override void Remove()
        {
            God.Remove(this);
            this.active = false;
        }

        /// <summary>
        /// Kill has no effect; only Commit's lifetime check or a direct Remove ends a flame.
        /// </summary>
        public override void Kill()
        {
        }

        public float TimeToLive
        {
            get { return timeToLive; }
        }
        public override Node Model
        {
            get { return null; }
        }
        public override Entity Owner
        {
            get { return this.owner; }
        }
    }
}
