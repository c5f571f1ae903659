/*
 * Player reactions numbered from zero; Count (3) equals the number of entries before it.
 */
namespace SandWars
{
    public enum PlayerReaction
    {
        Stop = 0,
        DontDoAnything,
        Pickup,
        Count
    }
}
