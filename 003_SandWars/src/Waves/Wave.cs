/*
 * Describes enemy waves: each TypesInWaves pairs a count with an enemy type. Wave expands a list
 * of them into one flat list of types to spawn, along with its timer and flags.
 */
using System;
using System.Collections.Generic;
using SandWars;

namespace Waves
{
    public class TypesInWaves
    {
        public int mAmount;
        public EnemyTypes mType;

        public TypesInWaves(int amount, EnemyTypes type)
        {
            mAmount = amount;
            mType = type;
        }

        public int Amount
        {
            get { return mAmount; }
        }

        public EnemyTypes Type
        {
            get { return mType; }
        }
    }

    public class Wave
    {
        /// <summary>
        /// Expansion keeps input order: counts (2, A) and (1, B) produce A, A, B, and a count of
        /// zero or less adds nothing. WaveName starts as "None" and Wait as 1.
        /// </summary>
        public Wave(TypesInWaves[] mTypes, float nextWaveTimer, bool isObjectiveTriggered = false, bool shop = false, bool isCircle = false)
        {
            Timer = nextWaveTimer;
            IsObjective = isObjectiveTriggered;
            WaveName = "None";
            Wait = 1f;

            IsShopLevel = shop;
            
            WaveTypes = new List<EnemyTypes>();
            for (int i = 0; i < mTypes.Length; i++)
            {
                for (int j = 0; j < mTypes[i].Amount; j++)
                {
                    WaveTypes.Add(mTypes[i].Type);
                }
            }
        }

        public List<EnemyTypes> WaveTypes { get; private set; }

        public float Timer { get; private set; }
        public float Wait { get; set; }
        public bool IsObjective { get; private set; }
        public bool IsShopLevel { get; private set; }
        public string WaveName { get; private set; }
    }
}
