namespace SandWars
{
    /// <summary>
    /// Defines the avaialble states to the game, used to control what
    /// state the player is in, or what type of game logic we are using.
    /// </summary>
    public enum GameState
    {
        StartupScreen = 0,
        StartGame,
        Intro,
        SelectStorage,
        NoStorageSelected,
        Menu,
        WarZone,
        SignedOut,
        /// <summary>
        /// End has value 8. StartupScreen, at 0, is the default GameState value.
        /// </summary>
        End
    }
}
