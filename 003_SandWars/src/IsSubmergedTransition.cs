using Vault;

namespace SandWars
{
    /// <summary>
    /// Transition that occurs when the specific enemy is submerged
    /// </summary>
    public class IsSubmergedTransition : FSMTransition
    {
        /// <summary>
        /// Initializes a new instance of the IsSubmergedTransition class.
        /// </summary>
        /// <param name="actor">The enemy this transition belongs to.</param>
        public IsSubmergedTransition(AiEnemy actor) : base(actor)
        {
        }

        /// <summary>
        /// Determines if this transition is valid.
        /// </summary>
        /// <param name="deltaTime">The amount of time since this was last called.</param>
        /// <returns>If the transition should occur.</returns>
        public override bool IsTransitionValid(float deltaTime)
        {
            // The type test comes first, so enemies that cannot submerge get false instead of a
            // call on the null cast result.
            return Actor is SubmergableEnemy && (Actor as SubmergableEnemy).IsSubmerged();
        }
    }
}
