/*
 * Bundles a particle emitter, its particle data and a texture.
 */
using Microsoft.Xna.Framework.Graphics;
namespace SandWars
{
    public struct ParticleSystemPackage
    {
        public ParticleEmitter ParticleEmitter;
        public ParticleData ParticleData;
        public Texture2D ParticleTexture;
    }
}
