/*
 * Loads nine sound effects. Each is held as a fixed pool of instances created up front with one
 * volume, and they sit in an array indexed by SoundUnits value. Play rotates through a unit's
 * pool, so several plays of the same sound can overlap, up to the pool size. The manager's
 * single-sound calls pass straight to one unit, while the pause, unpause and stop-all calls loop
 * over every unit.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace SandWars
{
    public class SoundEffectManager
    {
        public class SoundEffectUnit
        {
            SoundEffect soundEffect;
            SoundEffectInstance[] instances;
            /// <summary>
            /// This is true until the first Play and again after Stop. Pause, Unpause and Stop skip
            /// units not played since then. PlayWhenFinished does not clear it, so a unit played
            /// only that way is skipped by them.
            /// </summary>
            bool bufferNotUsed = true;
            /// <summary>
            /// This is the index of the instance the next Play uses; it wraps back to 0 after the
            /// last one.
            /// </summary>
            int current;

            public SoundEffectUnit(string unitName, int instanceCount, float volume)
            {
                instances = new SoundEffectInstance[instanceCount];
                // MasterVolume is global and is set from the static SoundVolume each time a unit
                // is built, so SoundVolume must be assigned before any unit is created.
                SoundEffect.MasterVolume = SoundEffectManager.SoundVolume;
                soundEffect = Arena.Content.Load<SoundEffect>(unitName);
                for (int i = 0; i < instanceCount; i++)
                {
                    instances[i] = soundEffect.CreateInstance();
                    instances[i].Volume = volume;
                }
            }

            public void Play()
            {

                bufferNotUsed = false;
                instances[current].Play();
                ++current;
                // With a pool of 15, instance 14 plays and current wraps back to 0.
                if (current > (instances.Length - 1)) { current = 0; }

            }

            public void PlayWhenFinished()
            {
                // Only the current instance is checked, and current is not advanced. For the
                // one-instance Alarm, this replays it once it stops.
                if (instances[current].State == SoundState.Playing) { return; }
                instances[current].Play();
            }

            public void Stop()
            {

                if (!bufferNotUsed)
                {
                    for (int i = 0; i < instances.Length; i++)
                    {
                        instances[i].Stop();
                    }
                    bufferNotUsed = true;
                }
            }

            public void Unpause()
            {
                if (!bufferNotUsed)
                {
                    for (int i = 0; i < instances.Length; i++)
                    {
                        if (instances[i].State == SoundState.Paused)
                        {
                            instances[i].Play();
                        }
                    }
                }
            }

            public void Pause()
            {
                if (!bufferNotUsed)
                {
                    for (int i = 0; i < instances.Length; i++)
                    {
                        if (instances[i].State == SoundState.Playing)
                        {
                            instances[i].Pause();
                        }
                    }
                }
            }
        }

        SoundEffectUnit[] units;

        public static float SoundVolume;

        public SoundEffectManager(float soundVolume)
        {
            SoundVolume = soundVolume;
            // Nine slots match the nine units below. Every slot must be filled, because the
            // all-sound loops call into each element without a null check. Each SoundUnits value
            // used here must fall within 0 to 8.
            units = new SoundEffectUnit[9];
            units[(int)SoundUnits.Laser] = new SoundEffectUnit("Audio//Laser_fired", 15,.35f);
            units[(int)SoundUnits.GrenadeLauncher] = new SoundEffectUnit("Audio//Grenade_launch", 20, .35f);
            units[(int)SoundUnits.CrawlerDying] = new SoundEffectUnit("Audio//Crawler_1_Death", 10, .6f);
            units[(int)SoundUnits.GrassHopperDie] = new SoundEffectUnit("Audio//Hopper_2_Death", 10, .6f);
            units[(int)SoundUnits.ItemPickup] = new SoundEffectUnit("Audio//Menu_Item_OK", 15, 1f);
            units[(int)SoundUnits.Explosion] = new SoundEffectUnit("Audio//Grenade_explosion_4", 10, 1f);
            units[(int)SoundUnits.Alarm] = new SoundEffectUnit("Audio//ObjAlarm", 1, .1f);
            units[(int)SoundUnits.TreasureFound] = new SoundEffectUnit("Audio//Treasure_Found_1", 4, 1f);
            units[(int)SoundUnits.TurretFire] = new SoundEffectUnit("Audio//TurretFire", 16, 1f);
        }

        public void SetVolume(float volume)
        {
            // This changes the global master volume only; the static SoundVolume keeps its old
            // value.
            SoundEffect.MasterVolume = volume;
        }

        public void PlaySound(SoundUnits unitName)
        {
            units[(int)unitName].Play();
        }

        public void PlayWhenFinished(SoundUnits unitName)
        {
            units[(int)unitName].PlayWhenFinished();
        } 

        public void PauseAllSounds()
        {
            for (int i = 0; i < units.Length; i++)
            {
                units[i].Pause();
            }
        }

        public void UnpauseAllSounds()
        {
            for (int i = 0; i < units.Length; i++)
            {
                units[i].Unpause();
            }
        }

        public void StopSound(SoundUnits unitName)
        {
            units[(int)unitName].Stop();
        } 

        public void StopAllSounds()
        {
            for (int i = 0; i < units.Length; i++)
            {
                units[i].Stop();
            }
        } 
    }
}
