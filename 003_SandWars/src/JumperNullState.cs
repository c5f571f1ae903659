/*
 * Holds the jumping enemy idle: entry does nothing, and each update sets a force against its
 * velocity, scaled by mass and frame time.
 */
using Vault;

namespace SandWars
{
    public class JumperNullState : FSMState
    {
        public JumperNullState(GrassHopperNormal actor) : base(actor)
        {
        }

        public override void OnEnter()
        {
        }

        public override void Update(float deltaTime)
        {
            Actor.Force = -Actor.Velocity() * AiEnemy.Mass * Arena.Elapsed;
        }
    }
}
