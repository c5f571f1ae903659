using Vault;

namespace SandWars
{
    /// <summary>
    /// Transition where the Collector enemy decides to hide.
    /// </summary>
    public class GoingToHideTransition : FSMTransition
    {
        /// <summary>
        /// Initializes a new instance of the GoingToHideTransition class.
        /// </summary>
        /// <param name="actor">The enemy this transition belongs to.</param>
        public GoingToHideTransition(AiEnemy actor) : base(actor)
        {
        }

        /// <summary>
        /// Determines if this transition is valid.
        /// </summary>
        /// <param name="deltaTime">The amount of time since this was last called.</param>
        /// <returns>If the transition should occur.</returns>
        public override bool IsTransitionValid(float deltaTime)
        {
            Entity player = Actor.QueryPlayer();
            if (player == null)
            {
                return false;
            }

            // The timer drains only while the actor is over 45 units from the player, at 10 per
            // second; a timer at 5 fires after 0.5 s out of range.
            if ((Actor.Position() - player.Position()).Norm() > 45.0f)
            {
                // Actor must be a TimerEnemy, or the as-cast yields null and the call throws.
                float counter = (Actor as TimerEnemy).GetEnemyTimer();
                counter -= 10.0f * deltaTime;
                (Actor as TimerEnemy).SetEnemyTimer(counter);
                if (counter < 0.0f)
                {
                    (Actor as TimerEnemy).SetEnemyTimer((Actor as TimerEnemy).ResetEnemyTimer());
                    return true;
                }
            }

            return false;
        }
    }
}
