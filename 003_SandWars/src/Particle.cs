/*
 * Holds one particle's position, colour, size, rotation, energy and mass, plus the deltas and
 * velocity paired with them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
    public struct Particle
    {
        /// <summary>
        /// 18 floats is 72 bytes, matching the fields: two Vector3s give six floats, the Vector4
        /// gives four, Color takes four packed bytes, and seven floats remain.
        /// </summary>
        public const int SizeInBytes = sizeof(float) * 18;

        public Vector3 Position;
        public Color Color;
        public float Size;
        public float Rotation;
        public float Energy;
        public float Mass;

        public Vector3 Velocity;
        public float DeltaSize;
        public Vector4 DeltaColor;
        public float DeltaEnergy;
        public float DeltaRotation;
    }
}
