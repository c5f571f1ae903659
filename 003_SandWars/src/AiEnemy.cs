using static DalbeNo.Collide;
using SandWars;
using Vault;
using Vault.Scene;
using Math = Vault.Math;

namespace SandWars
{
public abstract class AiEnemy : Enemy, PathObstructEnemy
{
    public EnemyLevel.EnemyUpgrade Upgrade;

    public int CurrentCave { get; set; }


    internal Vault.Scene.Group group;

    public FSM fsm;
    public string startState;
    public ParticleSystemPackage ppEnemyBleed;

    public Condition ECondition = new Condition();
    public Body EBody = new Body();
    public EnemySound Sound = new EnemySound();
    public Settings ESettings = new Settings();

    public AiEnemy(Vector3 position, float radius, EnemyTypes type)
    {
        EBody.Position = position;
        EBody.Radius = radius;
        ECondition.Used = false;
        // The collision circle uses xy only and is 0.25 larger than the body radius.
        EBody.Shape = new Circle(radius + 0.25f, new Vector2(position.x, position.y));

        group = new Vault.Scene.Group(ToString(), Transform.Identity);
        group.Local.Position = position;

        EBody.Model = Creation.GetEnemyModel(type);
        group.Add(EBody.Model);

        ppEnemyBleed = new ParticleSystemPackage
        {
            ParticleData = new ParticleData(10),
            ParticleEmitter = FindEmitter.EnemyHit(10),
            ParticleTexture = Arena.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"ParticleTexture\bloodparticle")
        };
    }

    public void Set(Vector3 position)
    {
        group.Local.Position = position;
        EBody.Position = position;
        EBody.Shape.position = new Vector2(position.x, position.y);
        // Here the shape radius becomes EBody.Radius, without the 0.25 the constructor adds.
        EBody.Shape.radius = Radius;
    }

    public class Settings
    {
        public EnemyTypes Type;

        // How many points this enemy is worth when killed
        public int Worth;

        // The current life of this enemy
        public float Life = 1;
        public float StartLife = 1;
    }

    public class Body
    {
        public Vector3 Velocity;
        public Vector3 Position;
        public Vector3 SteeringForce;

        // The physical body
        public float MaxSpeed;
        public float MaxForce;
        public float Radius = 0.2f;

        // Bounce velocity
        public Vector3 Bounce;
        public Vector3 Heading;
        public Circle Shape;

        public Vault.Scene.Node Model;

        public float HeightAboveGround;
    }

    public class Condition
    {
        public bool Used;
        // Flag for this enemy to know if he is out of the cave. If he is he will behave a little different.
        public bool OutOfCave;
        // Flag that tells the enemy that the player is over the sand
        public bool UnderTheSand;

        // These two together makes the enemy dead

        // Flag for telling this enemy that he should begin the death animation
        // The animation and death is handled through the deathTimer member.
        public bool BeginDying;

        public bool IsCollidable = true;
        // Flag that tells us that the enemy is dead or alive
        public bool Active = true;
        // Does it roll or sink into the ground? (the actual way of dying is up to the enemytype though)
        public bool DeathRoll = true;
        // Does this enemy obstruct the cave for an objective
        public bool Obstructed;
        //Does this enemy attack. It is just a substrate for the various AIs to do what they wish with it.
        public bool StandStill;

        /// <summary>
        /// Used is set to true here. Obstructed is not reset.
        /// </summary>
        public void Restart()
        {
            IsCollidable = true;
            Active = true;
            Used = true;
            DeathRoll = true;
            BeginDying = false;
            UnderTheSand = false;
            StandStill = false;
            OutOfCave = false;
        }
    }

    public virtual void UpgradeEachLevel()
    {

    }

    public Entity QueryPlayer()
    {
        return AIEntitySelector.GetHighPriorityPlayer(this);
    }

    public Entity QuerySpecial()
    {
        return AIEntitySelector.GetHighPriorityEntity(this);
    }

    /// <summary>
    /// hitBurstTimer keeps counting down even while dying. While dying the FSM is skipped in favour
    /// of the death sequence, and steering is still integrated either way.
    /// </summary>
    public override void Update(float elapsed)
    {
        hitBurstTimer -= elapsed;

        if (!ECondition.BeginDying)
        {
            fsm.Update(elapsed);
        }
        else
        {
            UpdateDying(elapsed);
        }

        UpdateMovement(elapsed);
    }

    public override bool Collidable()
    {
        return ECondition.IsCollidable;
    }

    private void PlayEnemyDeathSound()
    {
        Arena.SoundManager.PlayFrequentSound(Sound.deathSoundUnitName);

        Sound.runSoundOnce = false;
    }

    /// <summary>
    /// Nothing moves while dying. The death animation moves the group directly instead.
    /// </summary>
    public override void Commit(float elapsed)
    {
        if (ECondition.BeginDying)
        {
            return;
        }

        UpdatePosition(elapsed);
    }

    private void UpdatePosition(float elapsed)
    {
        // While standing still the enemy does not move. The 0.5 second countdown clears the flag
        // and rearms itself.
        if (ECondition.StandStill)
        {
            standStillTimer -= elapsed;
            if (standStillTimer < 0)
            {
                ECondition.StandStill = false;
                standStillTimer = 0.5f;
            }

            return;
        }

        // Movement is planar, so vertical velocity is dropped before integrating.
        EBody.Velocity.z = 0;
        EBody.Position += EBody.Velocity * elapsed;

        // Heading is only updated when speed squared is above 0.01, which is a speed above 0.1.
        // This avoids normalizing a near-zero vector and keeps the model facing its last
        // direction.
        EBody.Heading = EBody.Velocity.NormSquared() > 0.01f ? EBody.Velocity.Normalize() : EBody.Heading;

        //Make sure that we hover ontop of the ground.                                                                  
        if (!ECondition.IsCollidable)
        {
            Position(new Vector3(EBody.Position.x, EBody.Position.y, EBody.Position.z));
        }
        else
        {
            // Collidable enemies are clamped to at least terrain height plus HeightAboveGround.
            // Non-collidable ones keep their own z.
            float a = Arena.Heightmap[Position().x, Position().y] + EBody.HeightAboveGround;
            Position(new Vector3(EBody.Position.x, EBody.Position.y, Math.Max(a, EBody.Position.z)));
        }

        // The model turns a quarter turn past the heading angle. A heading of (1,0) gives a
        // rotation of pi/2 about z.
        group.Local.Orientation = Matrix3x3.Rotation(Math.Atan2(EBody.Heading.y, EBody.Heading.x) + Math.HalfPi, 0.0f, 0.0f, 1.0f);
        group.Local.Position    = Position();
        
        EBody.Shape.position = new Vector2(EBody.Position.x, EBody.Position.y);
    }

    private float standStillTimer = 0.5f;
    private float mDeathTimer;
    private float hitBurstTimer = 0.06f;

    /// <summary>
    /// Death runs in two phases: a roll while DeathRoll is set, then a sink. Die() is called every
    /// frame in both.
    /// </summary>
    private void UpdateDying(float elapsed)
    {

        if (ECondition.DeathRoll)
        {
            if (Sound.runSoundOnce)
            {
                PlayEnemyDeathSound();
            }

            Die();

            group.Local.Position = Position();

            // The timer runs at 1.5 times real time, so the roll ends after about 0.2 seconds.
            mDeathTimer += elapsed * 1.5f;

            group.Local.RotateLocal(Matrix3x3.Rotation(0.05f, 0.0f, 1.0f, 0.0f));

            // At the end of the roll the enemy becomes inactive and non-collidable, and the timer
            // is reset for the sink phase.
            if (mDeathTimer > 0.3f)
            {
                mDeathTimer = 0.0f;
                ECondition.DeathRoll = false;
                ECondition.IsCollidable = false;
                ECondition.Active = false;
            }
        }
        else
        {
            mDeathTimer += elapsed;

            Die();

            // After 0.7 seconds the group sinks 0.15 per frame until it is more than 4 units below
            // the terrain. Kill then removes the enemy and may drop an item.
            if (mDeathTimer > 0.7f)
            {
                float position = Arena.Heightmap[Position().x, Position().y];
                group.Local.Translate(new Vector3(0, 0, -0.15f));
                if (position - 4 > group.Local.Position.z)
                {
                    mDeathTimer = 0.0f;
                    Kill();
                }
            }
        }
    }

    ParticleEmitterModifier modifier;

    /// <summary>
    /// Flame damage is scaled by the frame time, so a flame in contact deals its damage per second.
    /// </summary>
    public override void Hit(Projectile bullet)
    {
        if (bullet is Flame)
        {
            ESettings.Life -= bullet.Damage * Arena.Elapsed;
        }
        else
        {
   
            ESettings.Life -= bullet.Damage;
        }

        // Blood bursts are throttled to at most one every 0.06 seconds.
        if (hitBurstTimer < 0)
        {
            hitBurstTimer = 0.06f;

            if (!ECondition.BeginDying)
            {
                modifier.Normal = (Microsoft.Xna.Framework.Vector3)bullet.Velocity().Normalize();
                // The emitter sits 4 units above the enemy.
                ppEnemyBleed.ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation(Position().x, Position().y, Position().z + 4);
                ppEnemyBleed.ParticleEmitter.Modify(modifier);
                ppEnemyBleed.ParticleEmitter.BurstEmit(5);
                Arena.ParticleSystemManager.Play(ppEnemyBleed, ParticleSystemID.EnemyHit);
            }
        }

        if (ESettings.Life <= 0)
        {
            // Remove an enemy from the zone as we are now killing it
            EnemySpawn.SpawnCount--;

            // Score and kills are credited only on the first lethal hit, while BeginDying is still
            // false, and only when the shooter is a player.
            if (!ECondition.BeginDying && bullet.Owner.Type() == EntityType.Player)
            {
                EnemyManager.CalcScore(ESettings.Worth, bullet.Owner);
                ((Player)bullet.Owner).Kills++;
            }

            ECondition.BeginDying = true;
            ECondition.IsCollidable = false;
        }

        // The projectile is consumed on every hit, lethal or not.
        bullet.Kill();
    }

    public override EntityType Type()
    {
        return EntityType.Enemy;
    }

    public override Shape Shape()
    {
        return EBody.Shape;
    }

    public override bool Active()
    {
        return ECondition.Active;
    }

    public override EnemyTypes EType()
    {
        return ESettings.Type;
    }

    public virtual void RestartEnemy(EnemyTypes type)
    {
        ECondition.Restart();
        standStillTimer = 0.5f;
        fsm.ForceChangeState(startState);

        if (this is SubmergableEnemy)
        {
            ((SubmergableEnemy)this).Submerged(false);
        }

        if (this is FiringEnemy)
        {
            ((FiringEnemy)this).SetFiring(false);
        }

        // The upgrade life is truncated to int, so 7.9 becomes 7. StartLife gets the same value.
        SetLife((int)Upgrade.Life());
        UpgradeEachLevel();
        Sound.runSoundOnce = true;
    }

    public virtual void InstaKill()
    {
        RemoveBasics();
    }

    public virtual void Kill()
    {
        RemoveBasics();
        DropCrystal();
    }

    public void RemoveBasics()
    {
        God.Remove(this);
        Arena.Scene.Remove(group);

        // Clearing Used marks the enemy as free to be taken again.
        ECondition.Used = false;
        ppEnemyBleed.ParticleEmitter.EndEmit();
    }

    /// <summary>
    /// drops a crystal
    /// </summary>
    public virtual void DropCrystal()
    {
        // Next(7) returns 0 to 6, so a health orb and a cash orb each drop 1 time in 7, and
        // nothing drops 5 times in 7.
        int rand = Arena.Random.Next(7);

        switch (rand)
        {
            case 0:
                Arena.AssetManager.SpawnChosenItem(AllItems.HealthOrb, EBody.Position);
                break;
            case 1:
                Arena.AssetManager.SpawnChosenItem(AllItems.CashOrb, EBody.Position);
                break;
        }
    }

    /// <summary>
    /// Projects the velocity onto the normal, with z dropped. This assumes a unit normal. For a
    /// velocity of (3,4,0) and a normal of (1,0) the result is (3,0,0), and subtracting it in
    /// Bounce leaves (0,4,0), so the enemy slides along the surface.
    /// </summary>
    private Vector3 Opposed(Vector2 normal)
    {
        // Now store the normal as a three dimensional vector instead
        Vector3 vector3D = new Vector3(normal.x, normal.y, 0);

        // First we need to scale the normal vector so it gets a velocity that is opposed of what it has.
        Vector3 velAlongNormal = vector3D.Dot(EBody.Velocity) * vector3D;

        velAlongNormal.z = 0;

        return velAlongNormal;
    }

    /// <summary>
    /// Bounces the enemy
    /// </summary>
    /// <param name="normal">The normal to bounce on</param>
    public override void Bounce(Vector2 normal, Entity entity)
    {
        EBody.Velocity -= Opposed(normal);
    }

    public override void BounceAPlayer(Vector2 normal, Entity entity)
    {
        EBody.Velocity -= Opposed(normal);
    }

    public virtual void Attack()
    {
    }

    public virtual void Die()
    {
    }

    public bool CannotAttack
    {
        get { return ECondition.StandStill; }
    }

    /// <summary>
    /// Contact costs the player 2 health. StandStill then blocks further attacks and movement until
    /// its 0.5 second timer runs out.
    /// </summary>
    public override void React(Player player)
    {
        if (CannotAttack)
        {
            return;
        }

        Attack();
        player.Health -= 2;

        ECondition.StandStill = true;
    }

    // Updates the position of the steering force
    public void SetSpeedVariables(float maxSpeed, float maxTrust)
    {
        EBody.MaxSpeed = maxSpeed;
        EBody.MaxForce = maxTrust;
    }

    public void UpdateMovement(float elapsedSeconds)
    {
        // Mass is 1, so the steering force acts directly as acceleration. The result is clamped to
        // MaxSpeed afterwards.
        Vector3 steeringForce = EBody.SteeringForce;
        Vector3 steeringVelocity = steeringForce / Mass;

        // Calculate the new velocity of the enemy
        EBody.Velocity += steeringVelocity * elapsedSeconds;

        // Truncate the new velocity so it won't become bigger than the maximum velocity.
        EBody.Velocity = Truncate(EBody.Velocity, EBody.MaxSpeed);
    }

    /// <summary>
    /// Truncates the velocity of a movable object
    /// </summary>
    /// <param name="toTruncate">The velocity to truncate</param>
    /// <param name="max">The maximum velocity</param>
    /// <returns></returns>
    public static Vector3 Truncate(Vector3 toTruncate, float max)
    {
        // For (6,8,0) with max 5 the norm is 10, so the vector is scaled by 0.5 to (3,4,0).
        // Vectors already within max are returned unchanged.
        float toTruncatedNorm = toTruncate.Norm();

        if (toTruncatedNorm > max)
        {
            toTruncate *= max / toTruncatedNorm;
        }

        return toTruncate;
    }

    public bool DeathRoll
    {
        get { return ECondition.DeathRoll; }
        set { ECondition.DeathRoll = value; }
    }

    public float Radius { get { return EBody.Radius; } }

    public Vector3 Force
    {
        get { return EBody.SteeringForce; }
        set { EBody.SteeringForce = value; }
    }

    // Gets the positon of a movable object
    override public Vector3 Position() { return EBody.Position; }

    // Changes the position of a movable object
    override public void Position(Vector3 position) { EBody.Position = position; }

    // Gets the velocity of a movable object
    override public Vector3 Velocity() { return EBody.Velocity; }

    public void Velocity(Vector3 velocity) { EBody.Velocity = velocity; }

    public void SetLife(int health)
    {
        ESettings.Life = health;
        ESettings.StartLife = health;
    }

    public void ObstructPath(bool trueFalse)
    {
        ECondition.Obstructed = trueFalse;
    }

    public bool IsObstructed()
    {
        return ECondition.Obstructed;
    }

    // Returns the current life of this enemy
    public float GetLife()
    {
        return ESettings.Life;
    }

    // Returns the start life of this enemy
    public float GetStartLife()
    {
        return ESettings.StartLife;
    }

    public float Speed
    {
        get { return EBody.Velocity.Norm(); }
    }

    public static float Mass
    {
        get { return 1f; }
    }

    public virtual void CleanUp()
    {
        // Virtual, do nothing
    }
}
}
