/*
 * Lets callers set and read a boolean flag for each BossStates value on a boss.
 */
namespace SandWars
{
    public interface BossCharacter
    {
        void SetBossFlag(BossStates attack, bool trueFalse);
        bool GetBossFlag(BossStates whichAttack);
    }
}
