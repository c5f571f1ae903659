/*
 * Item effects, numbered from zero; Objective (4) comes after Last (3).
 */
namespace SandWars
{
    public enum ItemAbility
    {
        Money = 0,
        PowerUp,
        None,
        Last,
        Objective
    }
}
