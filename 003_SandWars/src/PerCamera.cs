/*
 * Camera that follows player 0: each Update moves the target to that player's position and builds
 * the view from 70 units above it on z, looking straight down.
 */
using Vault;

namespace SandWars
{
    public class PerCamera : CameraImplementation 
    {
        private Vector3 target;
        private Vault.Vector3 position;

        public PerCamera()
        {
            target = new Vector3(0, 0, 0);
            Projection = Matrix4x4.Perspective(1.0471976f, 1.7777778f, 50, 200);

            UpdateTarget();
        }

        public void UpdateTarget() 
        {
            // Without a player 0, the last known target is kept.
            if (Arena.Players.Player(0) != null)
            {
                target = Arena.Players.Player(0).Position();
            }
            this.position = target;
        }

        public override void Update(float elapsed) 
        {  
            UpdateTarget();

            View = Matrix4x4.LookAt(new Vector3(position.x, position.y, position.z + 70f), new Vector3(position.x, position.y, position.z), new Vector3(0, 1, 0));
            View = View.Inverse();
        }
    }
}
