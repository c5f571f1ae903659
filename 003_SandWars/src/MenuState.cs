/*
 * Menu screens numbered from zero; Count (7) follows BuyGame (6).
 */
namespace SandWars
{
    enum MenuState
    {
        TitleScreen = 0,
        Campaign,
        HighScores,
        Trophies,
        Options,
        Exit,
		BuyGame,
        Count
    }
}
