using Vault;

namespace SandWars
{
    public class ApproachObjectAvoidanceState : FSMState
    {
        public ApproachObjectAvoidanceState(AiEnemy actor)
            : base(actor)
        {
            redirector = new PathRedirector(actor);
        }

        public override void OnEnter()
        {
            // NextDouble is in [0, 1), so adding 0.5 and truncating gives 0 or 1 with about equal
            // odds. For example, 0.3 becomes 0 (Left) and 0.6 becomes 1 (Right).
            int rand = (int)(Arena.Random.NextDouble() + 0.5);
            if (rand == 0)
            {
                turnDirection = PathRedirector.TurnDirection.Left;
            }
            else
            {
                turnDirection = PathRedirector.TurnDirection.Right;
            }
        }

        public override void Update(float deltaTime)
        {
            // The look-ahead distance is twice the body radius, which is one body diameter.
            redirector.CalculateNewTargetPoint(turnDirection, Actor.EBody.Radius * 2.0f);
            //this isn't supposed to happen! What i wrote here is a workaround
            if (!redirector.IsRedirected())
            {
                // With no redirect target, Force is left as it was for this frame.
                return;
            }

            //we create a velocity vector which is to be maximal and points in the direction of the target
            Vector3 newVelocity = ((redirector.TargetPoint.Value - Actor.Position())).Normalize() * Actor.EBody.MaxSpeed;
            //we keep the current velocity in mind, we simply calculate the difference to the new position to get our acceleration/force
            Vector3 velocity = AiEnemy.Mass * (newVelocity - Actor.Velocity());
            //Finally we have to apply the newly calculated force, which is acceleration
            Actor.Force = velocity / deltaTime;
        }

        private PathRedirector redirector;
        private PathRedirector.TurnDirection turnDirection;
    }
}
