using Microsoft.Xna.Framework;
using DalbeNo.Graphics;

namespace SandWars
{
    /// <summary>
    /// Intro that ends after 3 seconds. The timer is reset to 3 when it finishes, so a later run
    /// waits the full time again.
    /// </summary>
    public class TurretIntro : IntroSequence
    {
        private const float SeeTurretRestart = 3f;
        // If we ever restart a level, the intro turret is removed, therefor we simple spawn it again,
        // This is a little hack not to have problems when actual spawning is done
        public override void Restart()
        {
            Arena.AssetManager.ObjectiveManager.RestartBase();
            Arena.AssetManager.ObjectiveManager.StartObjective = true;
        }

        public override void Unload()
        {
        }

        private float seeTurretPod = SeeTurretRestart;

        public override void Load()
        {
            Arena.AssetManager.ObjectiveManager.StartObjective = true;
        }

        public override bool Update(float elapsed)
        {
            // Counts down; the frame it passes below zero returns true.
            seeTurretPod -= elapsed;

            if (seeTurretPod < 0)
            {
                seeTurretPod = SeeTurretRestart;
                return true;
            }

            return false;
        }
    }
}
