/*
 * Lists ten trophies numbered 0 to 9; Count (10) follows the last one.
 */
namespace SandWars
{
    public enum TrophyCollection
    {
        FeelingThePain = 0,
        Streaker,
        StoneSkin,
        Protector,
        IMadeThis,
        AlphaTeam,
        Macyvers,
        ShortDistance,
        Techguy,
        CleansingTheSands,
        Count
    }
}
