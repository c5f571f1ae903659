namespace SandWars
{
    /// <summary>
    /// Music used in game.
    /// </summary>
    public enum MusicSelection
    {
        Intro = 0,
        /// <summary>
        /// Last equals 1, the number of tracks listed. New tracks go above it.
        /// </summary>
        Last
    }
}
