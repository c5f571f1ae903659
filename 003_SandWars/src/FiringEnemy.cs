/*
 * Lets an enemy record and report whether it has fired.
 */
namespace SandWars
{
    public interface FiringEnemy
    {
        void SetFiring(bool trueFalse);
        bool HasFired();
    }
}
