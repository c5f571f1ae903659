/*
 * A boss firing state for the worm. While a player is found, it turns the worm toward that player
 * and lobs three enemy grenades, one each time a 0.45 s countdown runs out. After the third shot
 * it waits out one more countdown, then puts the worm back on its default animation and raises the
 * boss HasFired flag, which OnEnter clears.
 */
using System;
using DalbeNo.Graphics;
using static DalbeNo.Collide;
using Vault;
using Microsoft.Xna.Framework.Input;

namespace SandWars
{
    public class BossLongAttack : FSMState
    {
        private int shotsFired = 0;
        private float fireTime = 0.45f;

        public BossLongAttack(AiEnemy actor)
            : base(actor)
        {
        }

        public override void OnEnter()
        {
            ((BossCharacter)this.Actor).SetBossFlag(BossStates.HasFired, false);
            Worm worm = (Worm)this.Actor;
            worm.PlayAnimation("Take 001");

            shotsFired = 0;
        }

        public override void Update(float deltaTime)
        {
            Worm worm = (Worm)this.Actor;
            // shotsFired > 2 means all three shots are out. From then on this branch runs on every
            // update and sets the flag again on each update once the timer has passed zero.
            if (shotsFired > 2)
            {
                fireTime -= deltaTime;
                if (fireTime < 0)
                {
                    worm.PlayAnimation("Default");
                    ((BossCharacter)this.Actor).SetBossFlag(BossStates.HasFired, true);
                }
                return;
            }
            Entity target = this.Actor.QueryPlayer();

            if (target == null)
            {
                // Without a target the countdown pauses: no shot is fired and no time is used.
                return;
            }
            worm.headingBoss = (new Vector2(target.Position().x, target.Position().y) - new Vector2(worm.Position().x, worm.Position().y)).Normalize();

            fireTime -= deltaTime;
            if (fireTime < 0)
            {
                Arena.SoundManager.PlaySound("Laser_fired");
                fireTime = 0.45f;
                // Shots leave from 25 units above the actor's ground position and fly at speed 100
                // along the unit direction to the target's full 3D position.
                Vector3 position = new Vector3(this.Actor.Position().x, this.Actor.Position().y, 25);
                Vector3 target3 = target.Position() - position;
                target3 = target3.Normalize();
                StorageEnemyGrenade storageBullet = (StorageEnemyGrenade)Arena.AmmoStorage.FetchBullet(AmmoStorage.ProjectileTypes.EnemyGrenade);
                storageBullet.Reset(position, target3 * 100f, target.Position(), this.Actor);
                God.Add(storageBullet, CollisionType.Dynamic);
                worm.PlayAnimation("Take 001");
                shotsFired++;
            }



        }
    }
}
