/*
 * FSM transition that is valid when a player entity exists and is strictly closer to the actor
 * than the range given at construction.
 */
#region Using Statements

using Microsoft.Xna.Framework;

using Vault;
using Vault.Scene;
#endregion

namespace SandWars
{
    public class TargetCloserThenTransition : FSMTransition
    {
        float range;
        
        public TargetCloserThenTransition(AiEnemy actor, float range)
            : base(actor)
        {
            this.range = range;
        }

        public override bool IsTransitionValid(float deltaTime)
        {
            Entity target = Actor.QueryPlayer();

            if (target == null)
                return false;

            // With range 10, a player exactly 10 units away does not trigger it, and with no
            // player it is never valid.
            float distance = (target.Position() - Actor.Position()).Norm();
            return distance < range;
        }
    }
}
