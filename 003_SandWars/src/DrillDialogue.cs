/*
 * Runs the drill intro. Load pulls the stone-rose scene from content, finds four stones and their
 * start and destination dummies by numbered names, builds two falling-dust systems and a landing
 * system, and adds the scene. After 1.5 seconds, Update slides the stones to their destinations
 * over 2 seconds while dust follows the first and fourth stone and the camera shakes; it then
 * stops the dust and bursts the landing cloud. Separately, the intro ends once the drill reports
 * it has arrived. Load must precede Restart, Update and Unload.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using DalbeNo.Graphics;
using Vault;

using Vault.Scene;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Vector3 = Vault.Vector3;

namespace SandWars
{
    public class DrillIntro : IntroSequence
    {
        #region Fields
        private Group[] stones = new Group[StoneCount];
        private Vector3[] startPositions = new Vector3[StoneCount];
        private Vector3[] destinationPositions = new Vector3[StoneCount];
        private Vector3[] travelDirection = new Vector3[StoneCount];
        private Vector3[] particlePositions = new Vector3[CrashSystemCount];
        private Vector3[] particleDestinations = new Vector3[CrashSystemCount];
        private Vector3[] particlePaths = new Vector3[CrashSystemCount];
        
        /// <summary>
        /// One-shot flags, each guarding an action done once per run; Load resets all three to
        /// true.
        /// </summary>
        bool startEmitOnce = true;
        bool endEmitOnce = true;
        bool soundCrashingStonesOnce = true;

        const int StoneCount = 4;
        const int CrashSystemCount = 2;

        /// <summary>
        /// drillTimer counts from the start of the run, crashTimer from when the stones begin
        /// moving, and shakeCameraTimer from the last shake.
        /// </summary>
        float drillTimer = 0;
        float crashTimer = 0;
        float shakeCameraTimer = 0;

        /// <summary>
        /// Midpoint of the two dust destinations with z set to 2; the landing burst is placed here.
        /// </summary>
        Vector3 particleLandPosition;

        ParticleSystemPackage[] crumbleSystems;
        ParticleSystemPackage landSystem;
        
        FbxGroup fbxRoseUp;

        /// <summary>
        /// Set once the stones reach their destinations; it switches Update from moving the stones
        /// to the landing burst.
        /// </summary>
        bool crashedTheStones = false;
        bool stonesAdded = false;
        #endregion
        
        // If we ever restart a level, the intro turret is removed, therefor we simple spawn it again,
        // This is a little hack not to have problems when actual spawning is done
        public override void Restart()
        {
            // Rewinds to the start of the crash: drill state, timers, one-shot flags and stone
            // positions are reset, and the dust systems are played again at their start points.
            Arena.Camera.ChangeImplementation(new DrillCamera());
            
            Arena.AssetManager.ObjectiveManager.RestartDrill();
            Arena.AssetManager.ObjectiveManager.Drill.SetHealth(100);
            drillTimer = 0;
            crashedTheStones = false;

            // Reset Emit once variables
            endEmitOnce = true;
            crashTimer = 0;
            soundCrashingStonesOnce = true;
            // Reset positions
            for (int i = 0; i < StoneCount; i++)
                stones[i].Local.Position = startPositions[i];
            // Reset particles
            for (int i = 0; i < CrashSystemCount; i++)
            {
                crumbleSystems[i].ParticleEmitter.Transform = Matrix.CreateTranslation(particlePositions[i]);
                crumbleSystems[i].ParticleEmitter.Emit();
                Arena.ParticleSystemManager.Play(crumbleSystems[i], ParticleSystemID.GravitySystem);
            }
        }

        /// <summary>
        /// Looks up nodes named find plus 1 to StoneCount, so "Stenrose0" gives "Stenrose01" to
        /// "Stenrose04". Each slot takes the last match for its name and stays as it was when
        /// nothing matches.
        /// </summary>
        private void ExtractGroup(Group[] group, string find, Node findIn)
        {
            int number = 1;
            string name;
            for (int i = 0; i < StoneCount; i++)
            {
                name = find + number.ToString(Arena.Culture);
                Find.ForEach(findIn, name, delegate(Node node)
                {
                    group[i] = node as Group;
                });
                number++;
            }
        }

        /// <summary>
        /// Same name lookup as ExtractGroup, but it stores each match's local position. It also
        /// records the world positions of destinations 1 and 4 in particleDestinations, which Load
        /// reads afterwards.
        /// </summary>
        private void ExtractPositions(Vector3[] positions, string find, Node findIn)
        {
            int number = 1;
            string name;
            for (int i = 0; i < StoneCount; i++)
            {
                name = find + number.ToString(Arena.Culture);
                Find.ForEach(findIn, name, delegate(Node node)
                {
                    positions[i] = (node as Group).Local.Position;
                    if (i == 0)
                        particleDestinations[0] = (node as Group).World.Position;
                    else if (i == 3)
                        particleDestinations[1] = (node as Group).World.Position;
                });
                number++;
            }
        }

        public override void Load()
        {
            // Set all timers to zero, so backing out and going back
            // to the game will not result in some half finished 'timings'
            drillTimer = 0f;
            crashTimer = 0f;

            // Set bools/flags to the correct states, for the same reason as described above...
            crashedTheStones = false;
            endEmitOnce = true;
            startEmitOnce = true;

            // ...and again, even sound reset is an issue as well!
            soundCrashingStonesOnce = true;

            Arena.Camera.ChangeImplementation(new DrillCamera());
            fbxRoseUp = Arena.Content.Load<FbxGroup>("Maps//StenRose_Up");
            // The scene is updated from the identity transform before any World position is read
            // below.
            fbxRoseUp.Update(Vault.Transform.Identity);

            stonesAdded = true;

            // Create array's for stone data and landing positions
            Group[] dummies = new Group[4];
            // Find all the stone groups and their dummy
            ExtractGroup(dummies, "Stenrose_Dummy0", fbxRoseUp);
            ExtractGroup(stones, "Stenrose0", fbxRoseUp);
            // Must run before the loop below, which reads particleDestinations to build the dust
            // paths.
            ExtractPositions(destinationPositions, "Stenrose_DestinationDummy0", fbxRoseUp);

            particleLandPosition = new Vector3(0, 0, 0);
            for (int i = 0; i < StoneCount; ++i)
            {
                startPositions[i] = dummies[i].Local.Position;
                stones[i].Local.Position = startPositions[i];

                // travelDirection is the full offset to the destination, so start +
                // travelDirection * t goes from the start (t = 0) to the destination (t = 1).
                travelDirection[i] = destinationPositions[i] - startPositions[i];
                
                // Only the first and fourth stones get a dust path, running from the dummy's world
                // position to the destination's. Both destinations are summed for the landing
                // point.
                if (i == 0)
                {
                    particlePositions[0] = dummies[i].World.Position;
                    particlePaths[0] = particleDestinations[0] - particlePositions[0];
                    particleLandPosition += particleDestinations[0];
                }
                else if (i == 3)
                {
                    particlePositions[1] = dummies[i].World.Position;
                    particlePaths[1] = particleDestinations[1] - particlePositions[1];
                    particleLandPosition += particleDestinations[1];
                }
            }

            // Destinations (10,0,0) and (0,10,5) average to (5,5,2.5), and forcing z gives
            // (5,5,2).
            particleLandPosition /= 2;
            particleLandPosition.z = 2.0f;

            crumbleSystems = new ParticleSystemPackage[2];
            for (int i = 0; i < 2; ++i)
            {
                crumbleSystems[i] = new ParticleSystemPackage()
                {
                    ParticleData = new ParticleData(200),
                    ParticleEmitter = FindEmitter.StonesFalling(150),
                    ParticleTexture = Arena.Content.Load<Texture2D>("ParticleTexture\\SandParticleSmoke"),
                };
            }

            landSystem = new ParticleSystemPackage()
            {
                ParticleData = new ParticleData(200),
                ParticleEmitter = FindEmitter.StonesLanding(),
                ParticleTexture = Arena.Content.Load<Texture2D>("ParticleTexture\\SandParticleSmoke"),
            };
            // The landing emitter is placed now but bursts only once the stones have landed.
            landSystem.ParticleEmitter.Transform = Matrix.CreateTranslation(particleLandPosition);

            Arena.Scene.Add(fbxRoseUp);
        }

        public override void Unload()
        {
            // Does nothing unless Load added the scene and no Unload has run since.
            if (stonesAdded)
            {
                // Remove them from the scene!
                stonesAdded = false;
                Arena.Scene.Remove(fbxRoseUp);

                // Reset stone positions
                for (int i = 0; i < StoneCount; i++)
                {
                    stones[i].Local.Position = startPositions[i];
                }

                // End particle effect, so it doesn't start flying everywhere when re-entering!
                for (int j = 0; j < CrashSystemCount; j++)
                {
                    crumbleSystems[j].ParticleEmitter.EndEmit();
                }
            }
        }

        public override bool Update(float elapsed)
        {
            drillTimer += elapsed;

            // Start sound...
            if (soundCrashingStonesOnce)
            {
                soundCrashingStonesOnce = false;
                Arena.SoundManager.PlaySound(SoundCue.StonesCrumbling, false);
            }

            // Some random value!
            if (drillTimer > 1.5f)
            {
                // Crashed the stones?
                if (!crashedTheStones)
                {
                    // Start particle emit.
                    if (startEmitOnce == true)
                    {
                        // Starts both dust systems at their stones' start points, once per run.
                        for (int i = 0; i < CrashSystemCount; i++)
                        {
                            crumbleSystems[i].ParticleEmitter.Transform = Matrix.CreateTranslation(particlePositions[i]);
                            crumbleSystems[i].ParticleEmitter.Emit();
                            Arena.ParticleSystemManager.Play(crumbleSystems[i], ParticleSystemID.IntroStoneCrumble);
                        }
                        startEmitOnce = false;
                    }

                    // Update dynamic camera shake
                    shakeCameraTimer += elapsed;

                    // A shake is added at most every 0.05 s while the stones move. The timer
                    // restarts at zero, which drops any excess.
                    if (shakeCameraTimer > 0.05f)
                    {
                        shakeCameraTimer = 0f;
                        Arena.Camera.AddEffect(new CameraEffectShake());
                    }

                    // Crash the stones
                    crashTimer += elapsed;
                    // crashTime is the fraction of the 2 s move that is done: crashTimer 0.5 gives
                    // 0.25. Past 2 s it is pinned to 1 and the stones are marked crashed, so that
                    // frame puts them exactly on their destinations.
                    float crashTime = crashTimer / 2f;
                    if (crashTimer > 2f)
                    {
                        crashedTheStones = true;
                        crashTime = 1f;
                    }

                    // Lerp positions
                    for (int i = 0; i < StoneCount; i++)
                        stones[i].Local.Position = startPositions[i] + travelDirection[i] * crashTime;

                    // Lerp particle emitters
                    for (int i = 0; i < CrashSystemCount; i++)
                    {
                        // Each dust emitter moves along its path by the same fraction and sits 2
                        // units higher in z.
                        Vector3 pos = particlePositions[i] + particlePaths[i] * crashTime;
                        pos.z += 2.0f;
                        crumbleSystems[i].ParticleEmitter.Transform = Matrix.CreateTranslation(pos);
                    }
                }
                else if (endEmitOnce)
                {
                    // Runs once after the crash: it stops feeding the dust systems and bursts 150
                    // landing particles.
                    endEmitOnce = false;

                    // End falling stone system!
                    for (int i = 0; i < CrashSystemCount; i++)
                        crumbleSystems[i].ParticleEmitter.EndEmit();

                    // Emit landing system!
                    landSystem.ParticleEmitter.BurstEmit(150);
                    Arena.ParticleSystemManager.Play(landSystem, ParticleSystemID.IntroStoneLand);
                }
            }

            // Drill has arrived
            if (Arena.AssetManager.ObjectiveManager.Drill.Arrived)
            {
                // Checked on every update regardless of the stones, so the intro can end before
                // they land; control then goes back to the player camera.
                Arena.AssetManager.ObjectiveManager.Drill.StartDigging();

                Arena.Camera.ChangeImplementation(new PlayerCamera());

                // Dialogue done
                return true;
            }
            return false;
        }
    }
}
