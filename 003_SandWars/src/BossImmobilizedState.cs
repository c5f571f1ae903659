/*
 * Runs the worm boss's downed phase. On entry it plays "Take 002" at three times the default 500
 * animation rate. On the first Update it turns once to a random heading rotated by 30 degrees
 * about z. After 0.8 s it marks the worm as on the ground and moves its collision shape to the
 * beak, so Worm.Hit counts hits against it. The phase ends after 6.2 s more or once a beak is
 * lost, which clears the Immobilized flag; after more than two head hits the worm fades out
 * instead.
 */
using System;
using Vault;

namespace SandWars
{
    public class BossImmobilizedState : FSMState
    {
        private int numberOfBeaks;
        private float waitTimer;
        private float waitUntilFallen;
        private bool mFallIsFine;
        
        public BossImmobilizedState(AiEnemy actor)
            : base(actor)
        {
        }

        public override void OnEnter()
        {
            waitTimer = 6.2f;
            waitUntilFallen = 0.8f;
            Worm worm = ((Worm)Actor);
            // Snapshot of the beak count; Worm.Hit lowers the live count when a beak falls, which
            // ends the phase early.
            numberOfBeaks = worm.numberOfBeaks;
            worm.group.Local.Orientation = Matrix3x3.Identity;
            worm.PlayAnimation("Take 002");
            mFallIsFine = false;
            worm.SetAnimationMultiplier(1500);
        }

        public override void OnExit()
        {
            Worm worm = ((Worm)Actor);
            // 500 is the rate the worm is built with.
            worm.SetAnimationMultiplier(500);
        }

        public override void Update(float deltaTime)
        {   
            Worm worm = ((Worm)Actor);
            
            if (!mFallIsFine)
            {
                Vector3 newHeadingDir = AiHelp.RandomDirection();
                worm.headingBoss =  new Vector2(newHeadingDir.x, newHeadingDir.y);
                worm.EBody.Heading = newHeadingDir;
                mFallIsFine = true;
                Vector3 rotateThis = Vector3.Transform(new Vector3(worm.headingBoss.x, worm.headingBoss.y, 0), Matrix4x4.Rotation(Vault.Math.HalfPi / 3, 0, 0, 1));
                worm.headingBoss.x = rotateThis.x;
                worm.headingBoss.y = rotateThis.y;
                worm.EBody.Heading = rotateThis;
                
            }

            // mBossHeadHits rises once per beak lost, so the third loss triggers the fade, and for
            // OlMightyBasterd also ends the boss objective and the war.
            if (worm.mBossHeadHits > 2)
            {
                if (((Worm)Actor).EType() == EnemyTypes.OlMightyBasterd)
                {
                    Arena.AssetManager.ObjectiveManager.SetBossState(false);
                    Level.WarIsOn = false;
                }
                worm.FadeAway(deltaTime);
                worm.HitGround = false;

            }
            else
            {
                waitUntilFallen -= deltaTime;

                if (waitUntilFallen <= 0)
                {
                    worm.HitGround = true;
                    worm.ShapePosition = new Vector2(worm.BeakGroup.World.Position.x, worm.BeakGroup.World.Position.y);
                    waitTimer -= deltaTime;

                    if (waitTimer < 0f ||
                        numberOfBeaks != worm.numberOfBeaks)
                    {
                        worm.PlayAnimation("Default");
                        worm.HitGround = false;
                        ((BossCharacter)Actor).SetBossFlag(BossStates.Immobilized, false);
                        worm.ShapePosition = new Vector2(Actor.Position().x, Actor.Position().y);
                    }
                }
            }
        }
    }
}
