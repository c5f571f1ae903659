/*
 * Selectable upgrades with the same names and values as Weapons; Count is 3.
 */
namespace SandWars
{
    public enum SelectableUpgrades
    {
        Laser = 0,
        Flamer,
        GrenadeLauncher,
        Count
    }
}
