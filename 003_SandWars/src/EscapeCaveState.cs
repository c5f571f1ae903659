/*
 * Steers an enemy out of its cave toward the spawn target for its CurrentCave, picked once per
 * entry, and sets OutOfCave once within 8 units; the seek keeps running after the flag is set.
 */
using System;
using Vault;

namespace SandWars
{
    public class EscapeCaveState : FSMState
    {
        Vector3 target;
        bool findEscapeTarget = true;
        public EscapeCaveState(AiEnemy actor): base(actor)
        {
        }

        public override void OnEnter()
        {
            findEscapeTarget = true;
        }

        public override void Update(float deltaTime)
        {
            if (findEscapeTarget)
            {
                findEscapeTarget = false;
                // Fetched on the first Update after OnEnter, not in OnEnter itself.
                Vector2 pos = Arena.EnemyManager.SpawnCoordinator.AiTargetSpawnPositions[Actor.CurrentCave];
                target = new Vector3(pos.x, pos.y, 0);
            }

            Vector3 diff = Actor.Position() - target;
            if (diff.Norm() < 8)
            {
                Actor.ECondition.OutOfCave = true;
            }

            Vector3 targetSeek = (target - Actor.Position()).Normalize() * Actor.EBody.MaxSpeed;
            Vector3 steeringForce = AiEnemy.Mass * (targetSeek - Actor.Velocity());

            Actor.Force = steeringForce / deltaTime;
        }
    }
}
