/*
 * Names three weapon item cost slots, valued 0 to 2; Count equals 3.
 */
namespace SandWars
{
    public enum WeaponItemCosts
    {
        Cost1 = 0,
        Cost2,
        Cost3,
        Count
    }
}
