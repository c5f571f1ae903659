/*
 * Defines the grasshopper enemy: it sets its worth, death sound, state machine, hover height,
 * model scale and player-count-dependent stats, then drives its FBX animation takes each frame.
 * Update advances the animation before running the base enemy update. The current take, the queued
 * take and takeTime form shared state. PlayAnimation resets this state, QueueAnimation sets the
 * next take, and UpdateAnimationTime maps a played fraction to a tick offset within the current
 * take.
 */
using System;
using DalbeNo;
using Vault;
using EnemyUpgrade = SandWars.EnemyLevel.EnemyUpgrade;
using DalbeNo.Graphics;
using static DalbeNo.Collide;

namespace SandWars
{
    public class GrassHopperNormal : AiEnemy
    {
        /// <summary>
        /// Collision radius passed to the base enemy.
        /// </summary>
        private const float CollisionSize = 6f;
        private long takeTime;
        private FbxGroup fbx;
        private Vector2 heading = new Vault.Vector2(0, 1);
        private string currentTake = "Default";
        private string nextTake = string.Empty;

        /// <summary>
        /// The state machine is fetched after ESettings and the model orientation are set, and the
        /// fbx field caches the body model for UpdateAnimationTime.
        /// </summary>
        public GrassHopperNormal(Vector3 position): base(position, CollisionSize, EnemyTypes.GrassHopper)
        {
            ESettings.Type = EnemyTypes.GrassHopper;
            ESettings.Worth = 25;
            Sound.deathSoundUnitName = SoundUnits.GrassHopperDie;

            (EBody.Model as Vault.Scene.Group).Local.Orientation *= Matrix3x3.Identity * 2;

            fsm = FsmHelper.FSMFetch(EnemyTypes.GrassHopper, this);

            fbx = EBody.Model as FbxGroup;

            EBody.HeightAboveGround = 4f;

            SetSpeedVariables(75, 100);
            // Scales both the model's local position and its orientation by 0.65, which shrinks
            // the model and pulls its offset toward the origin.
            var scaledModel = EBody.Model as FbxGroup;
            var scale = Matrix3x3.Identity * 0.65f;
            scaledModel.Local.Position *= scale;
            scaledModel.Local.Orientation *= scale;
            float speed, thrust;            

            // One player gives 3.6 starting life rising to 16; two players give 5.0 rising to 20.
            // Both upgrade speed and thrust by 50 over the random base, and other player counts
            // leave Upgrade unchanged here.
            if (Arena.Players.PlayerCount == 1)
            {
                speed = Arena.Random.Next(23, 40);
                thrust = Arena.Random.Next(12, 22);
                Upgrade = new EnemyUpgrade(new EnemyUpgrade.UpgradeInfo() { Life = 3.6f, Speed = speed, Thrust = thrust }, new EnemyUpgrade.UpgradeInfo
                                                        { Life = 16, Speed = speed + 50, Thrust = thrust + 50 });
            }

            if (Arena.Players.PlayerCount == 2)
            {
                speed = Arena.Random.Next(23, 40);
                thrust = Arena.Random.Next(12, 22);
                Upgrade = new EnemyUpgrade(new EnemyUpgrade.UpgradeInfo() { Life = 5.0f, Speed = speed, Thrust = thrust }, new EnemyUpgrade.UpgradeInfo
                                                        { Life = 20, Speed = speed + 50, Thrust = thrust + 50 });
            }
        }
        public override void Update(float elapsed)
        {
            UpdateAnimation(EBody.Model as FbxGroup);
            base.Update(elapsed);
        }
        public override void Commit(float elapsedSeconds)
        {
            base.Commit(elapsedSeconds);
        }
        /// <summary>
        /// Converts a 0–1 fraction into ticks: at 0.5 of a take running from 100 to 300, takeTime
        /// becomes 100.
        /// </summary>
        public void UpdateAnimationTime(float howMuchPlayed)
        {
            Take take = fbx.takes[currentTake];
            takeTime = (int)(howMuchPlayed * (take.end - take.start));
        }
        public override void React(Player player)
        {
            // Touching the player removes 2 health.
            player.Health -= 2;
        }       
        public override void Die()
        {
            // Sinks the group 0.35 units per call while the enemy is more than 1 unit above z = 0.
            if (Position().z > 1f)
            {
                group.Local.Translate(new Vector3(0, 0, -0.35f));
            }
        }
        public void PlayAnimation(string take)
        {
            takeTime = 0;
            currentTake = take;
            nextTake = string.Empty;
        }
        /// <summary>
        /// The queued take only starts once the current take has run past its end.
        /// </summary>
        public void QueueAnimation(string take)
        {
            nextTake = take;
        }
        /// <summary>
        /// Converts takeTime into an absolute time within the take and, when the take has ended and
        /// a next take is queued, switches to it through PlayAnimation before sampling the take
        /// onto the FBX nodes.
        /// </summary>
        private void UpdateAnimation(FbxGroup fbx)
        {
            Take take = fbx.takes[currentTake];
            long lastTime = takeTime + take.start;
            if (lastTime > take.end && nextTake.Length != 0)
            {
                PlayAnimation(nextTake);
                lastTime = takeTime + take.start;
            }
            take.Update(lastTime, fbx.nodes);
        }
        public override void UpgradeEachLevel()
        {
            base.UpgradeEachLevel();
        }
        private static CuePool hopperWalkingSound = new CuePool("Hopper_2_walking", 5);
    }
}
