/*
 * Runs a flying enemy's bomb run as a small inner state machine, stepped once per Update. It fixes
 * a goal 10 units above the terrain, climbs to it, fires one EnemyGrenade from the AmmoStorage
 * pool at a predicted player position, then sinks back until it is near the ground.
 * SetFiring(false) on entry and SetFiring(true) in Done bracket the run. While no player is found,
 * the sequence pauses where it is.
 */
using System;
using Vault;
using SandWars;

namespace SandWars
{
    /// <summary>
    /// Flying enemy bomb attack:
    /// 
    /// Flying enemy flies up into the air circa 10 meters straight up,
    /// drops a bomb aimed at where the player is heading and then lands again.
    /// </summary>
    public class FireAtTarget : FSMState
    {
        float goalHeight;
        private enum FireState { FindAirPosition, LiftOff, MidAirFire, Land, Done };
        FireState current;
        Vector3 zero = new Vector3(0, 0, 0);
        public FireAtTarget(AiEnemy actor) : base(actor)
        {
            current = FireState.FindAirPosition;
        }

        public override void OnEnter()
        {
            current = FireState.FindAirPosition;
            ((FiringEnemy)Actor).SetFiring(false);
        }

        public override void Update(float deltaTime)
        {
            Player p = (Player)Actor.QueryPlayer();
            if (p != null)
            {
                // Velocity and force are zeroed each Update so that only the direct position
                // changes below move the actor.
                Actor.Velocity(zero);
                Actor.Force = zero;
                switch (current)
                {
                    case FireState.FindAirPosition:
                        {
                            // The goal is fixed once, from the terrain under the actor at the
                            // start of the climb.
                            goalHeight = Arena.Heightmap[Actor.Position().x, Actor.Position().y] + 10;
                            current = FireState.LiftOff;
                        }
                        break;
                    case FireState.LiftOff:
                        {
                            // Climbs 12 units per unit of time, so the 10-unit rise takes about
                            // 0.83 time units.
                            Actor.Position(new Vector3(Actor.Position().x, Actor.Position().y, Actor.Position().z + 12 * deltaTime));
                            if (Actor.Position().z > goalHeight)
                            {
                                current = FireState.MidAirFire;
                            }
                        }
                        break;
                    case FireState.MidAirFire:
                        {
                            float distance = (p.Position() - Actor.Position()).Norm();
                            float speed = 75;
                            // Lead targeting: a distance of 60 at speed 75 gives a flight time of
                            // 0.8, and the player's velocity is projected 0.64 ahead, which is 80
                            // percent of that time.
                            float timeToTarget = distance / speed;
                            Vector3 realPosInFuture = p.Position() + p.Velocity() * (timeToTarget - timeToTarget * 0.2f);
                            Vector3 direction = (realPosInFuture - Actor.Position()).Normalize();
                            // Pooled instance; Reset must be called on it before it is added to
                            // God.
                            StorageEnemyGrenade e = (StorageEnemyGrenade)Arena.AmmoStorage.FetchBullet(AmmoStorage.ProjectileTypes.EnemyGrenade);
                            e.Reset(Actor.Position(), direction * speed, realPosInFuture, Actor);
                            God.Add(e, CollisionType.Dynamic);
                            current = FireState.Land;
                        }
                        break;
                    case FireState.Land:
                        {
                            // Stops 4.1 units above the terrain rather than at ground level.
                            if(Actor.Position().z <= Arena.Heightmap[Actor.Position().x, Actor.Position().y]+ 4.1f)
                            {
                                current = FireState.Done;
                                break;
                            }
                            Actor.Position(new Vector3(Actor.Position().x, Actor.Position().y, Actor.Position().z - 8 * deltaTime));
                            break;
                        }
                    case FireState.Done:
                        {
                            ((FiringEnemy)Actor).SetFiring(true);
                        }
                        break;
                }
            }
        }
    }
}
