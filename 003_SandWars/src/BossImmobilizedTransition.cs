/*
 * Allows the transition exactly when the actor, which must be a BossCharacter, has its Immobilized
 * boss flag set.
 */
namespace SandWars
{
    public class BossImmobilizedTransition : FSMTransition
    {
        public BossImmobilizedTransition(AiEnemy actor)
            : base(actor)
        { }

        public override bool IsTransitionValid(float deltaTime)
        {
            if (((BossCharacter)Actor).GetBossFlag(BossStates.Immobilized))
            { return true; }
            return false;
        }
    }
}
