/*
 * Names boss flags and behaviours; Count (8) equals the number of entries before it.
 */
namespace SandWars
{
    public enum BossStates
    {
        TargetSearch = 0,
        HasFired,
        Immobilized,
        Spawn,
        Close,
        Split,
        Long,
        Chase,
        Count
    }
}
