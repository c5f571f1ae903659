namespace Waves
{
    /// <summary>
    /// Abstract base for all WaveSettings.
    /// </summary>
    public abstract class WaveSetting
    {        
        /// <summary>
        /// Nothing here keeps this equal to waves.Length.
        /// </summary>
        public int numWaves;

        public Wave[] waves;

        public virtual void Init() { }

        /// <summary>
        /// Returns the array itself, so callers' edits change this setting.
        /// </summary>
        public Wave[] Waves
        { get { return waves; } }
    }
}
