/*
 * Models a stationary damage area: a circle of radius 8 at a fixed point that deals 20 damage and
 * reports itself as a Bullet, so bullet collision responses apply to it. Update counts down a
 * 0.2-second lifetime and then kills it, which takes it out of the world. It has no model, zero
 * velocity and an empty Commit, so contact search relies only on the other entity's motion.
 */
using System;
using System.Collections.Generic;
using Vault;
using Vault.Scene;

using static DalbeNo.Collide;


//Really just a temporary invisible and < 1second life time collider at the point where a close attack
//is launched

namespace SandWars
{
    public class BossCloseAttackBomb : Projectile
    {
        private Vault.Vector3 position;
        private Entity owner;

        private bool active;

        float ttl;

        Circle circleBomb;

        public BossCloseAttackBomb(Entity owner, Vault.Vector3 position)
        {
            this.owner = owner;
            this.position = position;

            active = true;

            circleBomb = new Circle(8.0f); //This size is set to cover the "close attack" radius
            circleBomb.position = new Vector2(position.x, position.y);

            Damage = 20;

            // Kill is called on the first Update after 0.2 seconds have built up in total.
            ttl = .2f;
        }

        public override void Update(float elapsed)
        {
            ttl -= elapsed;
            if (ttl < 0)
            {
                Kill();
            }
        }

        public override void Commit(float elapsed)
        {
            //Never does anything
        }

        public override DalbeNo.Collide.Shape Shape()
        {
            return circleBomb;
        }

        public override void Kill()
        {
            active = false;
            God.Remove(this);
        }

        public override bool Active()
        {
            return active;
        }

        public override Entity Owner
        {
            get
            {
                return owner;
            }
        }

        public override Vault.Vector3 Position()
        {
            return position;
        }

        public override Vault.Vector3 Velocity()
        {
            // A zero velocity means the relative translation in contact search comes only from the
            // other entity's velocity.
            return new Vector3(0, 0, 0);
        }

        public override void Position(Vault.Vector3 position)
        {
            // Only the stored position changes here; the collision circle keeps the point set in
            // the constructor.
            this.position = position;
        }

        public override void Remove()
        {
            God.Remove(this);
        }

        public override EntityType Type()
        {
            return EntityType.Bullet;
        }

        public override Node Model
        {
            get { return null; }
        }
    }
}
