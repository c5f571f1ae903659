/*
 * A pooled grenade projectile: Reset arms it with a start point, velocity, target point and blast
 * radius, and Commit moves it in a straight line until it is within 4 units of the target.
 * AddGrenade then plays the blast and widens the collision circle for about one unit of time,
 * after which Remove returns the grenade to AmmoStorage. Kill and Remove can also set off the
 * blast early on contact. hasBeenRemoved makes God.Remove and ResetBulletIndex run at most once
 * per Reset, and exploded makes the blast fire only once.
 */
using static DalbeNo.Collide;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Vault;
using Vector2 = Vault.Vector2;
using Vector3 = Vault.Vector3;

namespace SandWars
{
	public class StorageGrenade : AmmoStorageProjectile
	{
		/// <summary>
		/// Blast radius passed to Reset; the collision circle grows to this size when the grenade
		/// explodes.
		/// </summary>
		private float largerRadius;
		private Vector3 destination;
		/// <summary>
		/// True from construction until Reset, so a pooled grenade that was never fired is not
		/// taken out of God or returned to the pool.
		/// </summary>
		private bool hasBeenRemoved;

        protected bool exploded;
        private int hits;
        private float timeToLive;
        private bool isInitiated;

        private ParticleSystemPackage ppExplode;

		/// <summary>
		/// Must be called on each instance fetched from the pool before it is added to God, because
		/// it clears the flags and the hit count and restarts the trail emitter.
		/// </summary>
		public void Reset(Vector3 position, Vector3 velocity, Vector3 destination, Entity owner, float radius)
		{
			this.AmmoPosition = position;
			this.AmmoVelocity = velocity;
			AmmoOwner = owner;
			this.destination = destination;
			this.largerRadius = radius;

			AmmoShape.position = new Vector2(position.x, position.y);
			// In flight the grenade collides with the small 1.5 radius; AddGrenade swaps in
			// largerRadius.
			AmmoShape.radius = smallerRadius;
            Damage = 6;
			AmmoTimeToLive = 1; // How long the explosion appears on the screen
			
			hasBeenRemoved = false;
			exploded = false;
			this.hits = 0;
            this.ppExplode.ParticleEmitter.EndEmit();
            this.ppExplode.ParticleEmitter.Emit();
            Arena.ParticleSystemManager.Play(ppExplode, ParticleSystemID.NoOp);
		}

		private float smallerRadius = 1.5f;
        private float collision = 0.2f;
		/// <summary>
		/// Constructor
		/// </summary>
        public StorageGrenade(int listIndex)
            : base(null, null, listIndex, AmmoStorage.ProjectileTypes.Grenade)
		{
			AmmoMirror = 0;
			hasBeenRemoved = true;

            if (!this.isInitiated)
            {
                this.isInitiated = true;
				this.ppExplode = new ParticleSystemPackage
                {
                    ParticleData = new ParticleData(60),
                    ParticleEmitter = FindEmitter.CrawlerSpit(40, Color.Red),
                    ParticleTexture = Arena.Content.Load<Texture2D>("ParticleTexture\\crystalParticle"),
                };
            }
            this.ppExplode.ParticleEmitter.EndEmit();
		}
		
		public override void Kill()
		{
            this.ppExplode.ParticleEmitter.EndEmit();
			if (!exploded)
            {
                ppExplode.ParticleEmitter.Transform = Matrix.CreateTranslation((Microsoft.Xna.Framework.Vector3)this.AmmoPosition);
				AddGrenade(largerRadius);
				exploded = true;
			}
            this.hits++;
            // collision is 0.2 and is not assigned anywhere in this class, so removal depends on
            // the hit count: the first five Kill calls after a Reset leave the grenade in play,
            // and the sixth takes it out of God.
            if (collision < 0 || this.hits > 5)
            {
				if (!hasBeenRemoved)
				{
					God.Remove(this);
					Arena.AmmoStorage.ResetBulletIndex(AmmoType, AmmoListIndex);
					hasBeenRemoved = true;
				}
            }
		}
		
		/// <summary>
		/// Release this ammo
		/// </summary>
		public override void Remove()
		{
            // Do not fall here from Kill!
			if (!hasBeenRemoved)
			{
				// Reaching this point before the target still sets off the blast.
				if (!exploded)
				{
					AddGrenade(largerRadius);
				}
				ppExplode.ParticleEmitter.EndEmit();
				hasBeenRemoved = true;
				exploded = true;
				God.Remove(this);
                Arena.AmmoStorage.ResetBulletIndex(AmmoType, AmmoListIndex);
			}
            this.ppExplode.ParticleEmitter.EndEmit();
		}

		/// <summary>
		/// Keep the collision shape at the grenade's position.
		/// </summary>
		public override void Update(float elapsed)
		{

            this.AmmoShape.position = new Vector2(AmmoPosition.x, AmmoPosition.y);
		}
		
		/// <summary>
		/// Perform an explosion
		/// </summary>
		public void AddGrenade(float radius)
		{
            // The effect size is a seventh of the radius; for example, a radius of 14 gives 2.
            GrenadeExplosion.Explode((Microsoft.Xna.Framework.Vector3)this.Position(), radius / 7);
            Arena.SoundManager.PlayFrequentSound(SoundUnits.Explosion);
			AmmoShape.radius = radius;
			AmmoShape.position = new Vector2(AmmoPosition.x, AmmoPosition.y);
			// Countdown read by Commit; once it drops below 0, the grenade is removed.
			timeToLive = 1;
		}

		public override void Commit(float elapsed)
		{
			if (!exploded)
			{
				AmmoPosition += AmmoVelocity * elapsed;
                ppExplode.ParticleEmitter.Transform = Matrix.CreateTranslation((Microsoft.Xna.Framework.Vector3)this.AmmoPosition);
				// The check runs after the move and uses 3D distance. For example, at speed 75 and
				// elapsed 0.02, the grenade moves 1.5 per step, well inside the 4-unit window.
				if ((AmmoPosition - destination).Norm() < 4)
				{
					ppExplode.ParticleEmitter.EndEmit();
					AddGrenade(largerRadius);
					exploded = true;
				}
			}
			else
			{
				timeToLive -= elapsed;
				if (timeToLive < 0)
				{
					Remove();
				}
			}
		}
	}
}
