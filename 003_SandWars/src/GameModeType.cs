namespace SandWars
{
    /// <summary>
    /// Stores what game mode we are playing, used globally to switch through different play modes
    /// </summary>
    public enum GameModeType
    {
        WarDrill = 0,
        WarSurvivor,
        WarGather,
        WarBoss,
        /// <summary>
        /// Count equals 4, the number of play modes listed above it.
        /// </summary>
        Count
    }
}
