/*
 * Weapon kinds in the same order as SelectableUpgrades; Last is 3.
 */
namespace SandWars
{
    public enum Weapons
    {
        Laser = 0,
        Flamer,
        GrenadeLauncher,
        Last
    }
}
