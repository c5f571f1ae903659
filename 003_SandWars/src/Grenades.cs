/*
 * Lists grenade kinds; SimpleGrenade, valued zero, is the only entry.
 */
namespace SandWars
{
    public enum Grenades
    {
        SimpleGrenade = 0
    }
}
