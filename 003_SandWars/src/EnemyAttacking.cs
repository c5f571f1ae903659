/*
 * Names what an enemy attacks, player or base; Count is 2.
 */
namespace SandWars
{
    public enum EnemyAttacking
    {
        Player,
        Base,
        Count
    }
}
