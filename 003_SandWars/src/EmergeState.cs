using System.Linq;
using Vault;

namespace SandWars
{
    /// <summary>
    /// Behavior for emerging from the sand
    /// </summary>
    public class EmergeState : FSMState
    {
        /// <summary>
        /// Creates a new EmergeState for the specified actor
        /// </summary>
        public EmergeState(SubmergableEnemy Actor) : base((AiEnemy)Actor)
        {
        }

        /// <summary>
        /// Updates the behavior
        /// </summary>
        /// <param name="deltaTime">The time elapsed since the last frame</param>
        public override void Update(float deltaTime)
        {
            Vector3 pos = Actor.Position();
            // Ground height is raised by the radius so it can be compared with the actor's centre.
            float ground = Arena.Heightmap[pos.x, pos.y] + Actor.Radius;

            // The actor becomes active once it is within 4 units of the surface, before it is
            // fully out.
            if (pos.z > (ground - 4.0f))
            {
                Actor.ECondition.Active = true;
            }

            if (pos.z > ground && Actor is SubmergableEnemy)
            {
                (Actor as SubmergableEnemy).Submerged(false);
            }

            // Force and velocity are cleared every frame, so only the scripted rise of 33 units
            // per second moves the actor.
            Actor.Force = new Vector3(0.0f, 0.0f, 0.0f);
            Actor.Velocity(new Vector3(0.0f, 0.0f, 0.0f));
            Actor.Position(new Vector3(pos.x, pos.y, pos.z + 33.0f * deltaTime));
        }

        public override void OnEnter()
        {
        }

        /// <summary>
        /// Leaving the state always restores these flags, whatever the height.
        /// </summary>
        public override void OnExit()
        {
            Actor.ECondition.IsCollidable = true;
            Actor.ECondition.UnderTheSand = false;
            Actor.ECondition.Active = true;
        }
    }
}
