/*
 * Runs a deployable turret objective item through two states. StartupTurret places it on the
 * heightmap and loads its sweep limits. In the Animation state, Update plays the deploy take on
 * the base model; SwitchModel then swaps in the separate turret model and the state becomes
 * Searching. In Searching the top sweeps between the limits while a grid ray along the sweep picks
 * an enemy in range. The turret then turns to that enemy and fires bullets with muzzle bursts
 * until it goes inactive or out of range. findTarget switches between searching and shooting, and
 * both share currentAngle.
 */
using System;
using System.Collections.Generic;
using Vault;
using Vault.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DalbeNo.Graphics;
using Vector2 = Vault.Vector2;
using Vector3 = Vault.Vector3;

namespace SandWars
{
    public class StationaryTurret : ObjectiveItem
    {
        /// <summary>
        /// Sizes both per-barrel arrays and the burst loop in ShootAtTarget.
        /// </summary>
        private const int EmitterCount = 2;

        private CellVisitor<Entity> visitor;

        private Group turretTop;

        /// <summary>
        /// Distance for accepting a target and for dropping it.
        /// </summary>
        private float range = 60;

        /// <summary>
        /// Seconds until the next shot. It starts at 0.25 and is later reset to 0.35, so the first
        /// shot comes sooner than the rest.
        /// </summary>
        private float reloadTimer = .25f;

        /// <summary>
        /// Seconds between grid searches while looking for a target.
        /// </summary>
        private float findTargetTimer = .2f;

        /// <summary>
        /// Set by GetMeANewTarget from the grid and cleared by StartupTurret.
        /// </summary>
        private Entity target;

        /// <summary>
        /// Unit sweep direction in the ground plane, with x = sin and y = cos of the angle, so
        /// angle 0 points along +y.
        /// </summary>
        private Vector2 forward;

        private Vector2 tempPosition;

        /// <summary>
        /// Unit vector from the turret to its target, also used as the shot direction.
        /// </summary>
        private Vector3 shootDirection;

        /// <summary>
        /// The initial start angle of the search.
        /// </summary>
        private float saveStartAngle;

        /// <summary>
        /// The ending angle of the search.
        /// </summary>
        private float savedEndAngle;

        /// <summary>
        /// the current angle of the search.
        /// </summary>
        private float currentAngle;

        /// <summary>
        /// Current state.
        /// </summary>
        private TurretState currentState;

        /// <summary>
        /// The current animation time.
        /// </summary>
        private long time;

        /// <summary>
        /// The phase of the search.
        /// </summary>
        private bool phase = true;

        /// <summary>
        /// ConcreteIndex.
        /// </summary>
        private int concreteIndex;

        /// <summary>
        /// Check the closest three if needed.
        /// </summary>
        private int checkMaxThree;

        /// <summary>
        /// Orientation of the turretTop.
        /// </summary>
        private Matrix3x3 orientation;

        /// <summary>
        /// If the search is on 'phase'.
        /// </summary>
        private bool findTarget = true;

        /// <summary>
        /// If the animation has finished.
        /// </summary>
        private bool animationFinished = false;

        /// <summary>
        /// Deploy take on the base model, played in the Animation state.
        /// </summary>
        private Take take;

        /// <summary>
        /// animationGroup is the base model shown during deploy. turretGroup replaces it in the
        /// scene once deploy ends.
        /// </summary>
        private FbxGroup animationGroup;
        private FbxGroup turretGroup;

        /// <summary>
        /// Particle effects
        /// </summary>
        Group[] emitGroup = new Group[EmitterCount];
        /// <summary>
        /// One gun-blaze package per barrel, fired in bursts.
        /// </summary>
        ParticleSystemPackage[] ppEmitGunBlaze = new ParticleSystemPackage[EmitterCount];

        /// <summary>
        /// Animation is the first member, so a new turret starts in the Animation state.
        /// </summary>
        private enum TurretState
        {
            Animation,
            Searching,
        }

        /// <summary>
        /// ctor
        /// </summary>
        public StationaryTurret()
            : base(default(Vector3), 3, AllItems.Turret)
        {
            itemInfo.ability = ItemAbility.None;
            itemInfo.reaction = PlayerReaction.Stop;

            // Set the turret group, rotate it.
            turretGroup = new TurretModel().Model;
            ((Group)turretGroup).Local.Orientation = ((Group)turretGroup).Local.Orientation * (Matrix3x3.Identity * 2);

            // Find the top of the turret
            Find.ForEach(turretGroup, "TurretTop", node => 
            {
                // If several nodes match, the last one found wins.
                turretTop = node as Group;
            });

            // Particle system associated with the guns.
            for (int i = 0; i < EmitterCount; i++)
            {
                // Each barrel's node is looked up by the name Emit0 or Emit1.
                Find.ForEach(turretGroup, "Emit" + i, node => emitGroup[i] = node as Group);

                // Particle system.
                ppEmitGunBlaze[i] = new ParticleSystemPackage()
                {
                    ParticleData = new ParticleData(30),
                    ParticleEmitter = FindEmitter.GunBlaze(15),
                    ParticleTexture = Arena.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ParticleTexture\\crystalParticle")
                };
                // Initial emitter spot. ShootAtTarget moves it before every burst.
                ppEmitGunBlaze[i].ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation(emitGroup[i].World.Position);
            }

            // Rest orientation of the top. Each aim multiplies a fresh yaw onto this copy, so
            // rotations never pile up.
            orientation = turretTop.Local.Orientation;

            // Gets the same doubling as turretGroup above.
            base.Model.Local.Orientation = base.Model.Local.Orientation * (Matrix3x3.Identity * 2);

            findTarget = true;
            animationFinished = false;
            animationGroup = (FbxGroup)(object)base.model;
            take = animationGroup.takes["Take 001"];
        }

        /// <summary>
        /// Starting the turret up or deploying it.
        /// </summary>
        public void StartupTurret(Vector3 position, int concreteIndex, bool animate)
        {
            target = null;
            // Lifted 6 above the ground during deploy; SwitchModel later rests the swapped model
            // at 2.5.
            group.Local.Position = new Vector3(position.x, position.y,
                Arena.Heightmap[position.x, position.y] + 6);

            ShapePosition(new Vector2(position.x, position.y));

            this.concreteIndex = concreteIndex;

            saveStartAngle = Arena.AssetManager.ObjectiveManager.TurretAngle(this.concreteIndex).AngleMin;
            savedEndAngle = Arena.AssetManager.ObjectiveManager.TurretAngle(this.concreteIndex).AngleMax;
            // Swapped so that start is never above end, which the sweep in UpdateTurretSearching
            // relies on. For example, min 2.0 and max 0.5 become start 0.5 and end 2.0.
            if (saveStartAngle > savedEndAngle)
            {
                float tempSave = savedEndAngle;
                savedEndAngle = saveStartAngle;
                saveStartAngle = tempSave;
            }

            currentAngle = saveStartAngle;

            forward.x = (float)Vault.Math.Sin(saveStartAngle);
            forward.y = (float)Vault.Math.Cos(saveStartAngle);

            // The deploy sound plays only when animated; Kill and KillInstant stop it.
            if (animate){
            Arena.SoundManager.PlaySound(SoundCue.TurretDeploy, true);
            }
        }

        /// <summary>
        /// Initially commits.
        /// </summary>
        /// <param name="elapsed"></param>
        public override void Commit(float elapsed)
        {
        }

        /// <summary>
        /// Remove the turret from the scene.
        /// </summary>
        private void RemoveCurrentModel()
        {
            Arena.AssetManager.LevelItems.Remove(this);
            God.Remove(this);

            // Which model is in the scene depends on whether SwitchModel has run.
            if (animationFinished == true)
            {
                ((Group)Arena.Scene).Remove(turretGroup);
            }
            else
            {
                ((Group)Arena.Scene).Remove(group);
            }
        }

        /// <summary>
        /// Kills the turret.
        /// </summary>
        public override void Kill()
        {
            // Runs unconditionally, unlike KillInstant.
            ActiveItem = false;
            RemoveCurrentModel();
            Arena.SoundManager.StopSound(SoundCue.TurretDeploy);
        }

        /// <summary>
        /// Kills the turret.
        /// </summary>
        public override void KillInstant()
        {
            // The guard keeps a second call from removing the turret again.
            if (ActiveItem)
            {
                ActiveItem = false;
                RemoveCurrentModel();
                Arena.SoundManager.StopSound(SoundCue.TurretDeploy);
            }
        }

        /// <summary>
        /// Set the animation complete.
        /// </summary>
        public void SetTurretAnimationComplete()
        {
            // Skips the deploy by posing the last frame and swapping models at once.
            currentState = TurretState.Searching;
            take.Update(take.end, animationGroup.nodes);
            animationFinished = true;

            SwitchModel();
        }

        // Update the turrets, if close to enemies, the turret will deploy guns.
        public override void Update(float elapsed)
        {
            switch (currentState)
            {
                case TurretState.Animation:
                    UpdateTurretAnimation(elapsed);
                    break;

                case TurretState.Searching:
                    // The sweep advances even while shooting, but ShootAtTarget then sets
                    // currentAngle to the target bearing. The sweep therefore resumes from where
                    // the turret last aimed.
                    UpdateTurretSearching(elapsed);
                    UpdateTurretActions(elapsed);
                    break;
            }
        }

        /// <summary>
        /// Switch the drawing model.
        /// </summary>
        private void SwitchModel()
        {
            ((Group)turretGroup).Local.Position = group.Local.Position;
            ((Group)Arena.Scene).Remove(group);
            ((Group)Arena.Scene).Add(turretGroup);
            ((Group)turretGroup).Local.Position.z = Arena.Heightmap[((Group)turretGroup).Local.Position.x, ((Group)turretGroup).Local.Position.y] + 2.5f;
            // Moves turretGroup to the deploy spot, puts it in the scene in place of group and
            // rests it 2.5 above the heightmap.
            currentState = TurretState.Searching;
        }

        private void UpdateTurretActions(float elapsed)
        {
            // GetMeANewTarget clears findTarget on a hit, and ShootAtTarget sets it again when the
            // target is lost.
            if (findTarget == true)
            {
                GetMeANewTarget(elapsed);
            }
            else
            {
                ShootAtTarget(elapsed);
            }
        }

        private void ShootAtTarget(float elapsed)
        {
            if (target == null) return;

            // The aim updates every frame; only firing waits on the timer.
            reloadTimer -= elapsed;
            shootDirection = (target.Position() - this.Position()).Normalize();
            // Atan2(x, y) matches the sin/cos convention of forward. A direction of (1,0) gives
            // π/2, whose sin is 1 and cos is 0.
            currentAngle = Vault.Math.Atan2(shootDirection.x, shootDirection.y);
            turretTop.Local.Orientation = orientation * Matrix3x3.Rotation(currentAngle, 0, 0, 1);
            if (reloadTimer < 0)
            {
                // Checked only when a shot is due, and the shot below still fires on the frame the
                // target is dropped.
                if (target.Active() == false ||
                    (target.Position() - this.Position()).Norm() > range)
                {
                    findTarget = true;
                }
                reloadTimer = .35f;

                Arena.SoundManager.PlayFrequentSound(SoundUnits.TurretFire);

                // Particles
                ParticleEmitterModifier modifier = new ParticleEmitterModifier();
                modifier.Normal = shootDirection;

                Vector3[] positions = new Vector3[2];

                // shootDirection turned a quarter turn about z and scaled to 0.6 gives the
                // sideways offset between the two barrels.
                Vector3 rotateSide = Vector3.Transform(shootDirection, Matrix4x4.Rotation((float)System.Math.PI / 2, 0, 0, 1)).Normalize()*0.6f;

                // Both barrel points start from emitGroup[0], 0.6 to either side and 4.2 ahead
                // along the shot.
                positions[0] = emitGroup[0].World.Position - rotateSide + shootDirection * 4.2f;
                positions[1] = emitGroup[0].World.Position + rotateSide + shootDirection * 4.2f;

                for (int i = 0; i < EmitterCount; i++)
                {
                    positions[i].z += 4;
                    ppEmitGunBlaze[i].ParticleEmitter.Transform = Matrix.CreateTranslation(positions[i]);
                    ppEmitGunBlaze[i].ParticleEmitter.Modify(modifier);
                    // Five particles per barrel per shot.
                    ppEmitGunBlaze[i].ParticleEmitter.BurstEmit(5);
                    Arena.ParticleSystemManager.Play(ppEmitGunBlaze[i], ParticleSystemID.NoOp);
                }

                // Shoot.
                StorageBullet bullet =
                    (StorageBullet)(object)Arena.AmmoStorage.FetchBullet(AmmoStorage.ProjectileTypes.Bullet);

                // Spawns three units ahead of the turret (shootDirection plus twice it), with
                // velocity 60 times the unit aim.
                bullet.Reset(this.Position() + shootDirection + shootDirection * 2,
                    shootDirection * 60f, this);
                bullet.Damage = .8f;
                // Registered for dynamic collision.
                God.Add(bullet, CollisionType.Dynamic);
            }
        }

        private void GetMeANewTarget(float elapsed)
        {
            // 2D turret position, where the search ray starts.
            tempPosition = new Vector2(this.Position().x, this.Position().y);

            forward.x = (float)Vault.Math.Sin(currentAngle);
            forward.y = (float)Vault.Math.Cos(currentAngle);

            forward = (tempPosition + forward - tempPosition).Normalize();
            // The top follows the sweep angle every frame, even between searches.
            turretTop.Local.Orientation = orientation * Matrix3x3.Rotation(currentAngle, 0, 0, 1);

            findTargetTimer -= elapsed;
            // Searches run only every 0.2 seconds.
            if (findTargetTimer < 0)
            {
                findTargetTimer = .2f;

                // Use the visitor.
                visitor = new CellVisitor<Entity>(Arena.Connect.Grid,
                    tempPosition, tempPosition + forward * 60);

                // At most three cells along the 60-unit ray are examined per search, starting with
                // the visitor's first cell.
                checkMaxThree = 0;
                do
                {
                    checkMaxThree++;
                    // Only the entity held by the cell's table object is examined.
                    TableObject<Entity> obj = Arena.Connect.Grid[visitor.Cell];
                    if (obj != null)
                    {
                        // Assigned before the type check, so a rejected entity stays in target
                        // while findTarget remains true.
                        target = obj.Data;
                        if (target.Type() == EntityType.Enemy)
                        {
                            // The range test uses the full 3D distance.
                            shootDirection = target.Position() - this.Position();

                            // go out and far of check.
                            if (shootDirection.Norm() < range)
                            {
                                shootDirection = (target.Position() - this.Position()).Normalize();

                                // Find first enemy and then called it quit.
                                findTarget = false;
                                // Leaves the loop at the first enemy in range.
                                break;
                            }
                        }
                    }
                    // Cap reached without an enemy; the next search runs after the timer.
                    if (checkMaxThree == 3)
                    {
                        break;
                    }
                } while (visitor.Next() == true);
            }
        }

        private void UpdateTurretSearching(float elapsed)
        {
            // currentAngle moves one unit per second of elapsed and reverses once past a limit,
            // overshooting by up to one frame's step. With end 2.0, 1.98 plus 0.05 gives 2.03, and
            // the next frame goes back down.
            if (phase == true) // going up
            {
                currentAngle += elapsed;
                if (currentAngle > savedEndAngle)
                {
                    phase = !phase;
                }
            }
            else // going down
            {
                currentAngle -= elapsed;
                if (currentAngle < saveStartAngle)
                {
                    phase = !phase;
                }
            }
        }

        private void UpdateTurretAnimation(float elapsed)
        {
            if (animationFinished == false)
            {
                // Advances 1200 ticks per second of elapsed, cast to int before adding.
                time += (int)(elapsed * 1200);

                // Example: a take of 0..2400 finishes after two seconds, then SwitchModel swaps
                // the models.
                if (time >= take.end - take.start)
                {
                    time = take.end;
                    take.Update(take.end, animationGroup.nodes);
                    animationFinished = true;
                    SwitchModel();
                }
                else
                {
                    time %= take.end - take.start;
                    take.Update(take.start + time, animationGroup.nodes);
                }
            }
        }
    }
}
