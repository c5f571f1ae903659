/*
 * Serves wave data for one level from a WaveSetting. The constructor first creates all three level
 * settings to add their wave counts to the shared EnemyLevel.MaxWaves and to store each level's
 * count. CreateWaves then keeps the setting for the requested level. The accessors index that
 * setting's Waves list by wave number, and CurrentType steps through one wave's enemy types with a
 * counter held in this object.
 */
using DalbeNo;
using DalbeNo.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using SandWars;
using Vault;

namespace Waves
{
	public class LevelWaves
	{
		public class WaveCheck
		{
			public WaveCheck(bool next, EnemyTypes type)
			{
				this.Next = next;
				this.EType = type;
			}
			public bool Next { get; private set; }
			public EnemyTypes EType { get; private set; }
		}

        int mWaveTypeCounter;

		WaveSetting wSettings;

		public LevelWaves(int spawnAreas, int levelWave)
		{
            SetEnemyUpgradeDifferentials();
            CreateWaves(levelWave);            
		}

        public void SetEnemyUpgradeDifferentials()
        {
            wSettings = new Wave1Settings();
            wSettings.Init();

            // MaxWaves is added to rather than assigned, so each construction raises it by the
            // total of all three levels again.
            SandWars.EnemyLevel.MaxWaves += wSettings.numWaves;
            SandWars.EnemyLevel.Level1Waves = wSettings.numWaves;
            wSettings = new Wave2Settings();
            wSettings.Init();

            SandWars.EnemyLevel.MaxWaves += wSettings.numWaves;
            SandWars.EnemyLevel.Level2Waves = wSettings.numWaves;
            wSettings = new Wave3Settings();
            wSettings.Init();

            SandWars.EnemyLevel.MaxWaves += wSettings.numWaves;
            SandWars.EnemyLevel.Level3Waves = wSettings.numWaves;
        }

        public void CreateWaves(int level)
        {
            // A level outside 0 to 2 leaves wSettings holding its previous object, which after the
            // constructor is the Wave3Settings just created. Init then runs on it again.
            if (level == 0)
            {
                wSettings = new Wave1Settings();
            }
            else if (level == 1)
            {
                wSettings = new Wave2Settings();
            }
            else if (level == 2)
            {
                wSettings = new Wave3Settings();
            }
            wSettings.Init();
        } 
		
        public float CurrentWaveTime(int wave)
		{
			return wSettings.Waves[wave].Timer;
		}

        public bool CurrentWaveObjective(int wave)
        {
            return wSettings.Waves[wave].IsObjective;
        }

        public bool CurrentWaveShop(int wave)
        {
            return wSettings.Waves[wave].IsShopLevel;
        }

        public string CurrentWaveName(int wave)
        {
            return wSettings.Waves[wave].WaveName;
        }

        public int TotalWaves
        {
            get
            {
                return wSettings.numWaves;
            }
        }

		public bool CurrentWaitTime(int wave, float elapsed)
		{
            // Lowers the wave's stored Wait in place, so the result turns true once it drops below
            // zero and stays true. With Wait 3 and 1/60 s frames that takes about 180 calls.
            wSettings.Waves[wave].Wait -= elapsed;			

			if (wSettings.Waves[wave].Wait < 0)
				return true;
			else
				return false;
		}

		public void Restart()
		{
			mWaveTypeCounter = 0;
		}

		public int NumWaves()
		{
			return wSettings.numWaves;
		}

		public EnemyTypes CurrentType(int wave, ref bool next)
		{
			// After the last type this returns NotUsable, sets next and rewinds the counter. A
			// wave of two types yields t0, t1, NotUsable, then t0 again. next is never set back to
			// false here, and the counter is shared across waves.
			if (mWaveTypeCounter >= wSettings.Waves[wave].WaveTypes.Count)
			{

                next = true;
                    mWaveTypeCounter = 0;
                    return EnemyTypes.NotUsable;  
			}

            EnemyTypes type = wSettings.Waves[wave].WaveTypes[mWaveTypeCounter];
            mWaveTypeCounter++;

            return type;
		}


	}
}
