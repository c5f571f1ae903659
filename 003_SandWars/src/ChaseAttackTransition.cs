/*
 * FSM transition that is valid while the actor, which must be a BossCharacter, has its Chase flag
 * set.
 */
#region Using Statements
#endregion

namespace SandWars
{
    public class ChaseAttackTransition : FSMTransition
    {
        public ChaseAttackTransition(AiEnemy actor) : base(actor) { }
        public override bool IsTransitionValid(float deltaTime)
        {
            return (Actor as BossCharacter).GetBossFlag(BossStates.Chase);
        }
    }
}
