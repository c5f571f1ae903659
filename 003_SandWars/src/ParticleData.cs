namespace SandWars
{
    /// <summary>
    /// Holds data for the particle render engine. Allows the renderable objects to pass data to the
    /// particle renderer.
    /// </summary>
    public class ParticleData
    {
        public ParticleData(uint numParticles)
        {
            // The array is allocated once at full capacity; NumActiveParticles tells the renderer
            // how many entries are in use.
            particleData = new Particle[numParticles];
            particleDataSize = numParticles;
            numActiveParticles = 0;
        }

        /// <summary>
        /// Gets or sets the number of currently active particles that are used to compute the particle
        /// render.
        /// </summary>
        public uint NumActiveParticles
        {
            get { return numActiveParticles; }
            // The setter does not clamp, so keeping the count at or below ParticleDataSize is the
            // caller's job.
            set { numActiveParticles = value; }
        }

        /// <summary>
        /// Gets the maximum size of the particle data.
        /// Note: This may not reflect the actual size of the data stored.
        /// </summary>
        public uint ParticleDataSize
        {
            get { return particleDataSize; }
        }

        /// <summary>
        /// Gets the underlying particle data. This is used to set the data.
        /// </summary>
        public Particle[] Particles
        {
            get { return particleData; }
        }

        // Private members.
        private uint particleDataSize, numActiveParticles;
        private Particle[] particleData;
    }
}
