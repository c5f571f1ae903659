/*
 * Turns a stored aim angle and a latched fire request into projectiles from one of three weapons:
 * a laser, a flamethrower and a grenade launcher, each behind the private Weapon interface. Each
 * frame Gun.Update derives the aim vector, lifts the body 3 units on z, and passes body, aim, fire
 * flag and elapsed time to the active weapon. It then clears the fire flag. The flamethrower is
 * also updated with fire false while another weapon is active, so its emitter and looping sound
 * can still shut down. Switch disarms the old weapon before arming the new one, and ChangeLevel
 * reaches only the active weapon.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Vault;
using Vault.Particles;
using SandWars;
using MissionTester;
using Vector3 = Vault.Vector3;
using Vector4 = Vault.Vector4;

namespace SandWars
{
    public class Gun
    {
        /// <summary>
        /// Each weapon counts its own reload down in Update and fires only when the counter is at
        /// or below zero; every implementation returns true from Update.
        /// </summary>
        private interface Weapon
        {
            void Arm();
            bool Update(Body body, Vector3 aim, bool fire, float elapsed);
            void ChangeLevel(int level);
            void Disarm();
        }

        private class Laser : Weapon
        {
            private float damage = 1;
            /// <summary>
            /// Sign of the sideways muzzle offset passed to the bullet's Reset; level 1 flips it
            /// after every shot so shots alternate sides.
            /// </summary>
            private float barrel = 1.0f;
            private float reload = 0;
            public float ReloadTime;
            private Entity mOwner;
            /// <summary>
            /// Indexed by the zero-based level, so entries 0 to 2 are the level 1, 2 and 3 firing
            /// patterns.
            /// </summary>
            private FireSelections[] mFire = new FireSelections[3];
            /// <summary>
            /// Zero-based; ChangeLevel stores level-1, so it expects 1 to 3, and any other value
            /// indexes outside mFire when firing.
            /// </summary>
            private int level;

            public Laser(Entity owner)
            {
                mOwner = owner;
                mFire[0] = new FireSelections(FireMainGun1);
                mFire[1] = new FireSelections(FireMainGun2);
                mFire[2] = new FireSelections(FireMainGun3);
            }

            private delegate void FireSelections(Vector3 aim, Body body);

            /// <summary>
            /// Starting reload at the full ReloadTime makes every switch to the laser wait one
            /// reload period before the first shot.
            /// </summary>
            public void Arm()
            {
                damage = Upgrade.Damage(Weapons.Laser, level);
                ReloadTime = Upgrade.ReloadTime(Weapons.Laser, level);
                reload = ReloadTime;
            }

            public bool Update(Body body, Vector3 aim, bool fire, float elapsed)
            {
                // The counter can go negative; whichever firing method runs resets it.
                reload -= elapsed;

                if (fire && reload <= 0)
                {
                    mFire[level](aim, body);
                }

                return true;
            }

            public void ChangeLevel(int level)
            {
                this.level = level-1;
                damage = Upgrade.Damage(Weapons.Laser, this.level);
                ReloadTime = Upgrade.ReloadTime(Weapons.Laser, this.level);
                reload = ReloadTime;
            }

            public void Disarm()
            {
            }

            /// <summary>
            /// Takes a pooled laser projectile, stamps the current barrel sign, owner and damage,
            /// and registers it with God as a dynamic collider.
            /// </summary>
            private void FireMainGun(Vector3 position, Vector3 heading, Vector3 velocity)
            {
                StorageLaser StorageLaser = (StorageLaser)Arena.AmmoStorage.FetchBullet(AmmoStorage.ProjectileTypes.Laser);
                StorageLaser.Reset(position, heading, velocity, barrel, mOwner);
                StorageLaser.Damage = damage;
                God.Add(StorageLaser, CollisionType.Dynamic);
            }

            public void FireMainGun1(Vector3 aim, Body body)
            {
                Arena.SoundManager.PlayFrequentSound(SoundUnits.Laser);
                // Crossing aim with the z axis gives the horizontal perpendicular, e.g. aim
                // (0,1,0) gives (1,0,0), so the shot spawns 3 units ahead and 1 unit to one side.
                Vector3 right = aim.Cross(new Vector3(0, 0, 1)).Normalize();
                FireMainGun(body.position + aim * 3.0f + right * barrel, aim, BulletSpeed * aim + body.velocity);
                barrel = -barrel;
                // Half the reload here makes level 1 fire twice as often, alternating sides; with
                // ReloadTime 0.4 a shot leaves every 0.2.
                reload = ReloadTime / 2;
            }

            /// <summary>
            /// Level 2: a centre shot plus two shots rotated +11.25 and -11.25 degrees about z,
            /// using the first two gunMatrices.
            /// </summary>
            public void FireMainGun2(Vector3 aim, Body body)
            {
                Arena.SoundManager.PlayFrequentSound(SoundUnits.Laser);
                FireMainGun(body.position + aim * 3.0f, aim, BulletSpeed * aim + body.velocity);
                // Barrel is forced to -1, so the first extra shot passes -1 and the second +1, and
                // the field ends at -1.
                barrel = -1.0f;
                for (int i = 0; i < 2; i++)
                {
                    // The direction is built as a Vector4 with w 1 so the 4x4 rotation can apply;
                    // only its xyz part is kept as the shot direction.
                    Vector4 transformVector = new Vector4(aim.x, aim.y, aim.z, 1).Normalize() * gunMatrices[i];
                    Vector3 offset = new Vector3(transformVector.x, transformVector.y, transformVector.z);

                    FireExtraShot(body, offset);
                    barrel = -barrel;
                }
                reload = ReloadTime;
            }

            /// <summary>
            /// Level 3: a centre shot plus four rotated shots at +11.25, -11.25, +22.5 and -22.5
            /// degrees. The first pair gets barrel -1 and the second pair +1.
            /// </summary>
            public void FireMainGun3(Vector3 aim, Body body)
            {
                Arena.SoundManager.PlayFrequentSound(SoundUnits.Laser);
                FireMainGun(body.position + aim * 3.0f, aim, BulletSpeed * aim + body.velocity);

                for (int i = 0; i < 4; i++)
                {
                    if (i < 2)
                    {
                        barrel = -1.0f;
                    }
                    else
                    {
                        barrel = 1.0f;
                    }
                    Vector4 transformVector = new Vector4(aim.x, aim.y, aim.z, 1).Normalize() * gunMatrices[i];
                    Vector3 offset = new Vector3(transformVector.x, transformVector.y, transformVector.z);
                    FireExtraShot(body, offset);
                }

                reload = ReloadTime;
            }

            /// <summary>
            /// Spawns 3 units along the rotated direction and moves along it at BulletSpeed plus
            /// the owner's velocity.
            /// </summary>
            private void FireExtraShot(Body body, Vector3 offset)
            {
                FireMainGun(body.position + offset * 3.0f, offset, BulletSpeed * offset + body.velocity);
            }

            /// <summary>
            /// Rotations about the z axis; level 2 uses entries 0 and 1, level 3 uses all four.
            /// </summary>
            private static Matrix4x4[] gunMatrices = new Matrix4x4[]
            {
                Matrix4x4.Rotation(Vault.Math.DegToRad(11.25f), 0, 0, 1),
                Matrix4x4.Rotation(Vault.Math.DegToRad(-11.25f), 0, 0, 1),
                Matrix4x4.Rotation(Vault.Math.DegToRad(22.5f), 0, 0, 1),
                Matrix4x4.Rotation(Vault.Math.DegToRad(-22.5f), 0, 0, 1)
            };
        }

        private class FlameThrower : Weapon
        {
            private delegate void FireSelections(Vector3 position, Vector3 velocity, Vector3 aim);

            /// <summary>
            /// Speed of the collision flame along aim, added to the owner's velocity in
            /// UpdateFlame; the particle visuals use BaseFlameSpeed instead.
            /// </summary>
            private const float Speed = 50f;
            private const float BaseFlameSpeed = 70f;
            private const float ExtraFlameSpeed = 25f;
            private const float PlayerMaxVelocity = 60f;

            private Vault.Matrix3x3 leftRotation = Vault.Matrix3x3.Rotation(Vault.Math.DegToRad(20), 0, 0, 1);
            private Vault.Matrix3x3 rightRotation = Vault.Matrix3x3.Rotation(Vault.Math.DegToRad(-20f), 0, 0, 1);

            private FireSelections[] mFire = new FireSelections[3];

            /// <summary>
            /// Indexed by level; CreateFlames scales it by 0.9, so level 1 flames get radius 0.648.
            /// </summary>
            private float[] collisionRadius = new float[] { 0.72f, 0.76f, 0.9f };
            /// <summary>
            /// The single pending flame that follows the gun every frame; firing hands it to God
            /// and replaces it with a new one.
            /// </summary>
            private Flame flames;
            private float reload;
            /// <summary>
            /// Reload value from the previous Update, used to detect the frame on which the counter
            /// drops from positive to below zero.
            /// </summary>
            private float lastReload;
            private float reloadTime;
            private bool previousFire;
            private Matrix flameMatrix;

            private ParticleSystemPackage ppFlamer;
            private Boolean particleSystemAdded;
            /// <summary>
            /// True after construction or a level change, so the next shot reapplies that level's
            /// emitter settings once.
            /// </summary>
            private Boolean setSpreadOnce = true;
            /// <summary>
            /// True while the emitter is idle; the first shot clears it and the stop branch in
            /// Update sets it again.
            /// </summary>
            private Boolean startEmitting = true;
            private Entity mOwner;
            private int level;
            private float damage;
            private const float FlameSpread = 0.35f;

            public FlameThrower(Entity owner)
            {
                // particleSystemAdded is an instance field that starts false, so each FlameThrower
                // builds its own 350-particle package here.
                if (!particleSystemAdded)
                {
                    particleSystemAdded = true;
                    ppFlamer = new ParticleSystemPackage();
                    ppFlamer.ParticleData = new ParticleData(350);
                    ppFlamer.ParticleEmitter = FindEmitter.Flamer(180, BaseFlameSpeed);
                    ppFlamer.ParticleTexture = Arena.Content.Load<Texture2D>("WeaponTextures\\FlameTexture");
                }

                mOwner = owner;

                setSpreadOnce = true;
                mFire[0] = new FireSelections(FireFlames1);
                mFire[1] = new FireSelections(FireFlames2);
                mFire[2] = new FireSelections(FireFlames3);

                // Arm runs while level is still 0, so the first pending flame uses
                // collisionRadius[0].
                Arm();
            }

            public void Arm()
            {
                // The flame starts at zero position, velocity and heading; the next Update moves
                // it onto the body.
                CreateFlames(default(Vector3), default(Vector3), default(Vector3));
            }

            public bool Update(Body body, Vector3 aim, bool fire, float elapsed)
            {
                previousFire = fire;
                reload -= elapsed;

                // Moves the pending flame onto the body every frame, whether or not the trigger is
                // held.
                UpdateFlames(body.position, body.velocity, aim);
                float gunAngle = ((Player)mOwner).GunAngle();
                float length = 0;
                // Project orthogonal entity velocity onto normalized aim vector. Multiply by aim vector to get amount of speed added.
                float amountOfAddedVelocity = 0;
                // Skipping near-zero velocity avoids normalising a zero vector; length then stays
                // 0.
                if (body.velocity.NormSquared() > 0.01f)
                {
                    amountOfAddedVelocity = aim.Dot(body.velocity.Normalize());
                    // aim·v̂·|v| equals aim·v, the body's speed along the aim. For aim (0,1,0) and
                    // velocity (0,20,0), particles leave at 70 + 20 = 90.
                    length = amountOfAddedVelocity * body.velocity.Norm();
                }

                // Basevelocity + how fastly the entity is moving in the flames aim direction
                ppFlamer.ParticleEmitter.Modify(new ParticleEmitterModifier
                {
                    Speed = BaseFlameSpeed + length,
                });

                // The emitter is turned toward aim at base speed plus body velocity. For a still
                // body aiming (0,1,0), atan2(70,0) is π/2 and the rotation is π.
                Vector3 velocityAndMoovement = aim * BaseFlameSpeed + body.velocity;
                float angleToPlayer = Vault.Math.Atan2(velocityAndMoovement.y, velocityAndMoovement.x) + (float)(System.Math.PI / 2f); 
                flameMatrix = Matrix.CreateRotationZ(angleToPlayer) *
                             Matrix.CreateTranslation((Microsoft.Xna.Framework.Vector3)body.position);

                ppFlamer.ParticleEmitter.Transform = flameMatrix;

                if (fire && reload <= 0)
                {
                    if (startEmitting)
                    {
                        startEmitting = false;
                        ppFlamer.ParticleEmitter.Emit();
                        // The package is handed to the particle manager only if the emitter is not
                        // already connected, so repeated bursts do not register it twice.
                        if (!ppFlamer.ParticleEmitter.IsConnected)
                        {
                            Arena.ParticleSystemManager.Play(ppFlamer, ParticleSystemID.Flamer);
                        }

                    }

                    Fire(body.position, body.velocity, aim);
                    // reloadTime stays 0 until ChangeLevel runs, so before that a flame is
                    // released on every frame the trigger is held.
                    reload = reloadTime;
                }

                // Runs once when the counter falls below zero while the trigger is released. With
                // reloadTime 0.1 and frames of 0.06, the counter goes 0.1, 0.04, -0.02 and stops
                // on the third frame. After that, lastReload is negative and the branch stays
                // quiet.
                if (!fire && reload < 0 && lastReload > 0)
                {
                    ppFlamer.ParticleEmitter.EndEmit();
                    startEmitting = true;
                    Arena.SoundManager.soundCues[(int)SoundCue.Flamethrower].Pause();
                    Arena.SoundManager.PlaySound(SoundCue.FlamethrowerEnd, false);
                }

                lastReload = reload;

                return true;
            }

            public void ChangeLevel(int level)
            {
                this.level = level-1;
                damage = Upgrade.Damage(Weapons.Flamer, this.level);
                reloadTime = Upgrade.ReloadTime(Weapons.Flamer, this.level);
                // The pending flame keeps its old radius; the new level's radius applies from the
                // next CreateFlames.
                setSpreadOnce = true;
            }

            public void Disarm()
            {
                // Only an emitter that has started needs stopping; the looping cue is paused
                // rather than stopped, so Fire can later resume it.
                if (!startEmitting)
                {
                    ppFlamer.ParticleEmitter.EndEmit();
                    if (Arena.SoundManager.soundCues[(int)SoundCue.Flamethrower].IsPlaying)
                    {
                        Arena.SoundManager.soundCues[(int)SoundCue.Flamethrower].Pause();
                    }
                }
            }

            private void Fire(Vector3 position, Vector3 velocity, Vector3 aim)
            {
                // A paused loop is resumed instead of starting a second instance of the cue.
                if (Arena.SoundManager.soundCues[(int)SoundCue.Flamethrower].IsPaused)
                {
                    Arena.SoundManager.soundCues[(int)SoundCue.Flamethrower].Resume();
                }
                else
                {
                    Arena.SoundManager.PlaySound(SoundCue.Flamethrower, true);
                }

                mFire[level](position, velocity, aim);
            }

            private void CreateFlames(Vector3 position, Vector3 velocity, Vector3 aim)
            {
                // Radius follows the level at creation time, so a level change takes effect on the
                // next released flame.
                flames = new Flame(position, velocity, aim, mOwner, collisionRadius[level] * 0.9f);
                UpdateFlames(position, velocity, aim);
            }

            /// <summary>
            /// The current flame is released first, then a fresh one is created at the same
            /// position, so one flame is always pending.
            /// </summary>
            private void ReleaseFlames(Vector3 position, Vector3 velocity, Vector3 aim)
            {
                ReleaseFlames();
                CreateFlames(position, velocity, aim);
            }

            private void ReleaseFlames()
            {
                // Damage is stamped right before handing the flame to God, so it reflects the
                // latest ChangeLevel.
                flames.Damage = damage;
                God.Add(flames, CollisionType.Dynamic);
            }

            private void UpdateFlames(Vector3 position, Vector3 velocity, Vector3 aim)
            {
                UpdateFlame(flames, position, velocity, aim);
            }

            private static void UpdateFlame(Flame flame, Vector3 position, Vector3 velocity, Vector3 aim)
            {
                flame.Position(position);
                flame.Heading(aim);
                // Collision flames travel at the owner's velocity plus 50 units along aim.
                flame.Velocity(velocity + aim * Speed);
            }

            /// <summary>
            /// Level 1 emitter: spread 0.35 at 200 spawns per second. Levels 2 and 3 raise these to
            /// 0.45/250 and 0.48/290.
            /// </summary>
            private void FireFlames1(Vector3 position, Vector3 velocity, Vector3 aim)
            {
                if (this.setSpreadOnce)
                {
                    setSpreadOnce = false;
                    ppFlamer.ParticleEmitter.Modify(new ParticleEmitterModifier
                    {
                        Spread = FlameSpread,
                        Initializer = (ref Particle particle, ref System.Random random) =>
                        {
                            particle.Color = Color.White;
                            particle.Energy = (float)1;
                            particle.Mass = (float)1;
                            particle.Size = (float)2;
                            particle.Rotation = (float)random.NextDouble() * 2f;
                            particle.DeltaColor = (Microsoft.Xna.Framework.Vector4)new Vector4(-0.1f, -0.1f, -0.1f, 0);
                            particle.DeltaEnergy = (float)-2.5;
                            // (r+1)*0.5 with r in [0,1) keeps growth between 12.5 and 25.
                            particle.DeltaSize = (float)(ExtraFlameSpeed * ((random.NextDouble() + 1f) * 0.5f));
                            particle.DeltaRotation = (float)random.NextDouble() * 2f;
                        }
                    });

                    ppFlamer.ParticleEmitter.SpawnsPerSecond = 200;
                }

                ReleaseFlames(position, velocity, aim);
            }

            private void FireFlames2(Vector3 position, Vector3 velocity, Vector3 aim)
            {
                if (this.setSpreadOnce)
                {
                    setSpreadOnce = false;
                    ppFlamer.ParticleEmitter.Modify(new ParticleEmitterModifier
                    {
                        Spread = 0.45f,
                        Initializer = (ref Particle particle, ref System.Random random) =>
                        {
                            particle.Color = Color.White;
                            particle.Energy = (float)1;
                            particle.Mass = (float)1;
                            particle.Size = (float)2;
                            particle.Rotation = (float)random.NextDouble() * 2f;
                            particle.DeltaColor = (Microsoft.Xna.Framework.Vector4)new Vector4(-0.1f, -0.1f, -0.1f, 0);
                            particle.DeltaEnergy = (float)-2.5;
                            particle.DeltaSize = (float)(ExtraFlameSpeed * ((random.NextDouble() + 1f) * 0.5f));
                            particle.DeltaRotation = (float)random.NextDouble() * 2f;
                        }
                    });

                    ppFlamer.ParticleEmitter.SpawnsPerSecond = 250;
                }

                ReleaseFlames(position, velocity, aim);
            }

            private void FireFlames3(Vector3 position, Vector3 velocity, Vector3 aim)
            {
                if (this.setSpreadOnce)
                {
                    setSpreadOnce = false;
                    ppFlamer.ParticleEmitter.Modify(new ParticleEmitterModifier
                    {
                        Spread = 0.48f,
                        Initializer = (ref Particle particle, ref System.Random random) =>
                        {
                            particle.Color = Color.White;
                            particle.Energy = (float)1;
                            particle.Mass = (float)1;
                            particle.Size = (float)2;
                            particle.Rotation = (float)random.NextDouble() * 2f;
                            particle.DeltaColor = (Microsoft.Xna.Framework.Vector4)new Vector4(-0.1f, -0.1f, -0.1f, 0);
                            // Level 3 uses DeltaEnergy -2 instead of -2.5, so its particles lose
                            // energy more slowly.
                            particle.DeltaEnergy = (float)-2;
                            particle.DeltaSize = (float)(ExtraFlameSpeed * ((random.NextDouble() + 1f) * 0.5f));
                            particle.DeltaRotation = (float)random.NextDouble() * 2f;
                        }
                    });

                    ppFlamer.ParticleEmitter.SpawnsPerSecond = 290;
                }
                
                ReleaseFlames(position, velocity, aim);
            }
        }

        private class GrenadeLauncher : Weapon
        {
            private Entity owner;
            private float reload;
            private int level;
            /// <summary>
            /// Explosion radius per zero-based level, passed to each grenade.
            /// </summary>
            private int[] explosionRadius = new int[] { 8, 9, 11 };
            /// <summary>
            /// Reload and damage keep these defaults until ChangeLevel replaces them from Upgrade.
            /// </summary>
            private float currentReload = 0.2f;
            float damage = 0.5f;

            public GrenadeLauncher(Entity owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Arm does nothing, so the reload counter carries over across weapon switches, unlike
            /// the laser.
            /// </summary>
            public void Arm()
            {
            }

            public bool Update(Body body, Vector3 aim, bool fire, float elapsed)
            {
                reload -= elapsed;

                if (fire && reload <= 0)
                {
                    Arena.SoundManager.PlayFrequentSound(SoundUnits.GrenadeLauncher);
                    Fire(body.position, body.velocity, aim);
                    reload = currentReload;
                }
                return true;
            }

            public void Disarm()
            {
            }

            public void ChangeLevel(int level)
            {
                this.level = level-1;
                damage = Upgrade.Damage(Weapons.GrenadeLauncher, this.level);
                currentReload = Upgrade.ReloadTime(Weapons.GrenadeLauncher, this.level);
            }

            private void FireLauncher(Vector3 position, Vector3 velocity, Vector3 aim)
            {
                StorageGrenade StorageGrenade = (StorageGrenade)Arena.AmmoStorage.FetchBullet(AmmoStorage.ProjectileTypes.Grenade);
                // The target is 40 units along aim, so direction is aim normalised. Launch
                // velocity is BulletSpeed along it, without the owner's velocity, unlike the
                // laser.
                Vector3 destination = position + aim * 40;
                Vector3 direction = (destination - position).Normalize();
                StorageGrenade.Reset(position, BulletSpeed * direction, destination, owner, explosionRadius[level]);
                StorageGrenade.Damage = damage;
                God.Add(StorageGrenade, CollisionType.Dynamic);
            }

            private void Fire(Vector3 position, Vector3 velocity, Vector3 aim)
            {
                FireLauncher(position, velocity, aim);
            }
        }
        /// <summary>
        /// Muzzle speed shared by laser bolts and grenades.
        /// </summary>
        private const float BulletSpeed = 100;

        /// <summary>
        /// Active weapon; null only until the constructor's first Switch.
        /// </summary>
        private Weapon weapon;
        private Weapons currentWeapon;
        private Laser laser;
        private FlameThrower flameThrower;
        private GrenadeLauncher grenadeLauncher;
        /// <summary>
        /// Static, so every Gun shares one instance, and each Gun constructor replaces it.
        /// </summary>
        public static GunUpgrade Upgrade;

        private Player player;
        /// <summary>
        /// Latched trigger: set by Fire, consumed and cleared by Update.
        /// </summary>
        private bool fire;
        private float angle;


        public void Aim(float angle)
        {
            this.angle = angle;
        }

        public float Angle()
        {
            return angle;
        }


        public void Fire(float x)
        {
            // OR-ing keeps a press above 0.5 from being lost if more input calls arrive before the
            // next Update.
            fire |= x > 0.5f;
        }

        public void ChangeLevel(int level)
        {
            // Only the active weapon changes level; the others keep their previous level until
            // they receive a ChangeLevel call while active.
            weapon.ChangeLevel(level);
        }

        public Weapons CurrentWeapon
        {
            get
            {
                return currentWeapon;
            }
        }

        private Vector3 GunAim(Body body)
        {
            // Rotates about z by the stored angle and takes row 1 as the aim; at angle 0 this is a
            // row of the identity.
            Matrix3x3 aim = Matrix3x3.Rotation(angle, 0, 0, 1);
            return aim.Row(1);
        }

        public void Update(Body body, float elapsed)
        {
            Vector3 aim = GunAim(body);

            // Lifts the position 3 units on z before any weapon reads it, so shots and flames
            // originate above the body.
            body.position.z += 3;

            if (weapon != flameThrower)
            {
                // Update flames with gun, because when switching weapon the flame needs to be turned off
                flameThrower.Update(body, aim, false, elapsed);
            }

            weapon.Update(body, aim, fire, elapsed);
            // Clearing after the weapon runs means one Fire call yields at most one frame of
            // trigger.
            fire = false;

        }

        public void Switch(Weapons weapon)
        {
            // An unlisted value leaves the active weapon unchanged but still overwrites
            // currentWeapon. Switching to the active weapon disarms and re-arms it.
            switch (weapon)
            {
                case Weapons.Flamer:
                    SwitchWeapon(flameThrower);
                    break;
                case Weapons.GrenadeLauncher:
                    SwitchWeapon(grenadeLauncher);
                    break;
                case Weapons.Laser:
                    SwitchWeapon(laser);
                    break;
                default:
                    break;
            }
            
            currentWeapon = weapon;
        }

        public void Reset()
        {
            // Only the flamethrower needs disarming, since the laser's and grenade launcher's
            // Disarm do nothing.
            flameThrower.Disarm();
        }

        private void SwitchWeapon(Weapon next)
        {
            // Null only on the first switch from the constructor, when nothing is armed yet.
            if (weapon != null)
            {
                weapon.Disarm();
            }
            weapon = next;
            weapon.Arm();
        }

        public Gun(Player player)
        {
            this.player = player;
            // Upgrade must be assigned before Switch, because Laser.Arm reads it.
            Upgrade = new GunUpgrade();
            angle = 0;
            flameThrower = new FlameThrower(player);
            laser = new Laser(player);
            grenadeLauncher = new GrenadeLauncher(player);
            // All three weapons must exist before this call, since SwitchWeapon arms the laser at
            // level 0 until ChangeLevel runs.
            Switch(Weapons.Laser);
        }
    }
}
