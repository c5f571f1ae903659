/*
 * Raises four concrete base platforms out of the ground one after another and reports when all are
 * up. Load records each base's starting position, sinks the base to three units below its
 * destination (terrain height plus 0.5) and records that sunken spot. Restart sinks the bases
 * again after the objective manager resets them. Update starts a new platform every 2.2 seconds
 * and moves the current one from its sunken spot toward its recorded start.
 */
using DalbeNo.Graphics;
using static DalbeNo.Collide;
using Microsoft.Xna.Framework.Input;
using Vault;

namespace SandWars
{
    /// <summary>
    /// Survival Mode intro sequence
    /// </summary>
    public class SurvivorIntro : IntroSequence
    {
        private Vault.Vector3 currentTravel = new Vector3();

        /// <summary>
        /// concreteStart is the position before sinking; concreteEnd is the sunken position the
        /// rise begins from.
        /// </summary>
        private Vault.Vector3[] concreteStart = new Vault.Vector3[TotalPlatforms];
        private Vault.Vector3[] concreteEnd = new Vault.Vector3[TotalPlatforms];
        private float[] destinationHeight = new float[TotalPlatforms];

        private float nextPlatformTimer;
        private float emergePlatformTimer;
        private int currentRisenPlatforms;
        private bool startToRisePlatform;
        private const float NextTimer = 2.2f;
        private const float EmergePlatform = 15f;
        public const int TotalPlatforms = 4;
        
        private BaseConcrete concreteTemp;
        private Vector3 positionTemp;
        private bool[] finishedRisen = new bool[TotalPlatforms];

        public override void Restart()
        {
            currentRisenPlatforms = 0;
            startToRisePlatform = false;
            nextPlatformTimer = 0;
            emergePlatformTimer = 0;
            Arena.AssetManager.ObjectiveManager.StartObjective=true;
            Arena.AssetManager.ObjectiveManager.RestartBase();
            for (int i = 0; i < TotalPlatforms; i++)
            {
                Vector3 temp = Arena.AssetManager.ObjectiveManager.GetConcretBase(i).Position();
                
                // Each base is lowered three units from wherever RestartBase left it. The start,
                // end and destination arrays from Load are reused unchanged.
                Arena.AssetManager.ObjectiveManager.GetConcretBase(i).Position(new Vector3(temp.x,temp.y,temp.z-3));
                finishedRisen[i] = false;
            }
        }

        public override void Unload()
        {

        }

        public override void Load()
        {
            for (int i = 0; i < TotalPlatforms; i++)
            {
                Vector3 temp = Arena.AssetManager.ObjectiveManager.GetConcretBase(i).Position();
                destinationHeight[i] = Arena.Heightmap[new Vector2(temp.x,temp.y)]+0.5f;
                concreteStart[i] = temp;
                Arena.AssetManager.ObjectiveManager.GetConcretBase(i).Position(new Vector3(temp.x, temp.y, destinationHeight[i]-3));
                concreteEnd[i] = Arena.AssetManager.ObjectiveManager.GetConcretBase(i).Position();
                finishedRisen[i] = false;
            }
            Arena.AssetManager.ObjectiveManager.StartObjective = true;
        }

        public override bool Update(float elapsed)
        {
            nextPlatformTimer += elapsed;

            // The platform timer keeps running during a rise, so platforms start 2.2 s apart, at
            // about 2.2, 4.4, 6.6 and 8.8 s. When each rise finishes within its slot, the intro
            // ends at about 11 s.
            if (nextPlatformTimer > NextTimer)
            {
                if (currentRisenPlatforms < TotalPlatforms)
                {
                    nextPlatformTimer = 0;
                    startToRisePlatform = true;
                    Arena.SoundManager.PlaySound(SoundCue.ConcreteTiles, false);
                    // Travel points from the sunken position up to the recorded start.
                    currentTravel = concreteStart[currentRisenPlatforms] - concreteEnd[currentRisenPlatforms];  
                }
                else
                {
                    return true;
                }              
            }

            if (startToRisePlatform)
            {
                // Progress gains 12.5 units per second up to the cap of 15, so a full travel takes
                // 1.2 s; after 0.6 s it is 7.5, halfway.
                emergePlatformTimer += elapsed* 12.5f;
                if (emergePlatformTimer > EmergePlatform)
                {
                    emergePlatformTimer = EmergePlatform;
                }                         
                concreteTemp = Arena.AssetManager.ObjectiveManager.GetConcretBase(currentRisenPlatforms);
                // The height is checked before moving, so the frame that crosses the destination
                // is followed by one more frame that moves on to the next platform.
                if (concreteTemp.Position().z>=destinationHeight[currentRisenPlatforms])
                {
                    currentRisenPlatforms++;
                    startToRisePlatform = false;
                    emergePlatformTimer = 0;
                }
                else
                {
                    positionTemp = concreteEnd[currentRisenPlatforms]+ (((emergePlatformTimer/EmergePlatform)*currentTravel));
                    Arena.AssetManager.ObjectiveManager.GetConcretBase(currentRisenPlatforms).Position(positionTemp);
                }
            }
            return false;
        }
    }
}
