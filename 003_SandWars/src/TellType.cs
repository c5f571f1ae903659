/*
 * Two tell modes, Steps (0) and Full (1); Count is 2.
 */
namespace SandWars
{
    public enum TellType
    {
        Steps = 0,
        Full,
        Count
    }
}
