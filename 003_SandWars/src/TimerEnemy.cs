/*
 * Lets an enemy timer be set, read and reset; the reset returns a float.
 */
namespace SandWars
{
    public interface TimerEnemy
    {
        void SetEnemyTimer(float value);
        float GetEnemyTimer();
        float ResetEnemyTimer();
    }
}
