/*
 * Provides three FSM transition conditions for an AiEnemy, each based on the target returned by
 * Actor.QueryPlayer. They cover a target beyond a range, no target at all, and an actor behind a
 * target that is moving away from it. A null target makes the first and third false and the second
 * true.
 */
using System.Linq;

namespace SandWars
{
    public class TargetFurtherThenTransition : FSMTransition
    {
        private float range;

        public TargetFurtherThenTransition(AiEnemy actor, float range)
            : base(actor)
        {
            this.range = range;
        }

        public override bool IsTransitionValid(float deltaTime)
        {
            Entity target = Actor.QueryPlayer();

            if (target == null)
            {
                return false;
            }
            else
            {
                // This is the true distance, not the squared one, and the test is strict. With a
                // range of 100, a target exactly 100 away causes no transition.
                float distance = (target.Position() - Actor.Position()).Norm();

                //if distance is greater than range transition
                return distance > range;
            }
        }
    }

    public class NoTargetTransition : FSMTransition
    {
        public NoTargetTransition(AiEnemy actor)
            : base(actor)
        {
        }

        //Return true if there is no target
        public override bool IsTransitionValid(float deltaTime)
        {            
            return (Actor.QueryPlayer() == null);
        }
    }

    public class IsActorBehindPlayerTransition : FSMTransition
    {
        public IsActorBehindPlayerTransition(AiEnemy actor)
            : base(actor)
        {
        }

        //Return true if dot product from actor to target is positive
        public override bool IsTransitionValid(float deltaTime)
        {
            Entity target = Actor.QueryPlayer();

            if (target == null)
            {
                return false;
            }
            else
            {
                // The vector from the actor to the target, dotted with the target's velocity, is
                // positive when the target moves away from the actor. A target standing still
                // gives 0, so the result is false.
                if ( (target.Position() - Actor.Position()).Dot(target.Velocity()) > 0 )
                {
                    return true;
                }
                return false;
            }
        }
    }
}
