/*
 * Fires whenever the boss's Spawn flag is set; the actor must implement BossCharacter for the
 * cast.
 */
using Vault;

namespace SandWars
{
    public class SpawnEnemiesTransition : FSMTransition
    {
        public SpawnEnemiesTransition(AiEnemy actor)
            : base(actor)
        {
        }

        public override bool IsTransitionValid(float deltaTime)
        {
            return ((BossCharacter)Actor).GetBossFlag(BossStates.Spawn) ;
        }
    }
}
