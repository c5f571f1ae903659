/*
 * Four FSM transitions that fire when a flag on the actor is set: the actor has left the cave, a
 * boss has fired, a firing enemy has fired, or a boss is close. Each ignores deltaTime and only
 * reads state.
 */
using Vault;
using Vault.Scene;

namespace SandWars
{
    /// <summary>
    /// Transition for out of cave
    /// </summary>
    public class OutOfCaveTransition : FSMTransition
    {
        public OutOfCaveTransition(AiEnemy actor)
            : base(actor)
        {

        }
        public override bool IsTransitionValid(float deltaTime)
        {
            return Actor.ECondition.OutOfCave;
        }
    }
    public class HasFiredBossTransition : FSMTransition
    {
        public HasFiredBossTransition(AiEnemy actor)
            : base(actor)
        {

        }
        public override bool IsTransitionValid(float deltaTime)
        {
            // The actor must be a BossCharacter; the cast throws otherwise.
            return ((BossCharacter)Actor).GetBossFlag(BossStates.HasFired);
        }
    }

    public class HasFiredTransition : FSMTransition
    {
        public HasFiredTransition(AiEnemy actor)
            : base(actor)
        {

        }
        public override bool IsTransitionValid(float deltaTime)
        {
            // Requires a FiringEnemy actor, since the cast throws for any other type.
            return ((FiringEnemy)Actor).HasFired();
        }
    }
    public class CloseAttackTransition : FSMTransition
    {
        public CloseAttackTransition(AiEnemy actor)
            : base(actor)
        {

        }
        public override bool IsTransitionValid(float deltaTime)
        {
            return ((BossCharacter)Actor).GetBossFlag(BossStates.Close);
        }
    }
}
