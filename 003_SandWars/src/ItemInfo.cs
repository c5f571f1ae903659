/*
 * Pairs an item ability with a player reaction, defaulting to Last and DontDoAnything.
 */
namespace SandWars
{
    public class ItemInfo
    {
        public ItemAbility ability = ItemAbility.Last;
        public PlayerReaction reaction = PlayerReaction.DontDoAnything;
    }
}
