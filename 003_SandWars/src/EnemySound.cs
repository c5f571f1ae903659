/*
 * Holds an enemy's death sound unit and a run-once flag, initially true.
 */
using Microsoft.Xna.Framework.Audio;

namespace SandWars
{
    public class EnemySound
    {
        public EnemySound()
        { }

        public SoundUnits deathSoundUnitName;
        public bool runSoundOnce = true;
    }
}
