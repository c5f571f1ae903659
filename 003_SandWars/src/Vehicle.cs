using Microsoft.Xna.Framework;

namespace SandWars
{
    /// <summary>
    /// Used to add veichle like control to entities;
    /// </summary>
    public interface Veichle
    {
        void Turn(float value);
        void Thrust(float value);
        void Brake(float value);

        /// <summary>
        /// Update and Commit each take a Body and hand one back, with elapsed time passed in.
        /// </summary>
        Body Update(Body body, float elapsed);
        Body Commit(Body body, float elapsed);
    }
}
