/*
 * States within war play, running from Restart (0) to Quit (11).
 */
namespace SandWars
{
    public enum WarState
    {
        Restart = 0,
        War,
        Pause,
        Next,
        Fade,
        PreShop,
        Shop,
        Failed,
        ExitToHighscore,
        CharacterScreen,
        GameEnding,
        Quit
    }
}
