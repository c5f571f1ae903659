/*
 * Projectile kinds numbered from zero; Last (3) equals the number of kinds before it.
 */
namespace SandWars
{
    public enum ProjectileType
    {
        Bullet = 0,
        Flamer,
        Grenade,
        Last
    }
}
