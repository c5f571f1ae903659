/*
 * Lets an enemy's path be marked obstructed and queried.
 */
namespace SandWars
{
    public interface PathObstructEnemy
    {
        void ObstructPath(bool trueFalse);
        bool IsObstructed();
    }
}
