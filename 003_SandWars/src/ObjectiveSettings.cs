/*
 * Runs the objective of the current level: it dispatches per-frame updates and completion checks
 * through two delegate arrays indexed by the Objective enum. A caller passes an objective to
 * ObjectiveUpdate, which records it as current and runs the matching update. For survivor and base
 * objectives, that update first credits cargo carried into a concrete base's radius. It then
 * spawns a pod at a random free sky slot once StartObjective is set and a timer runs out (2
 * seconds for the first pod, 5 after each). ClearedObjective runs the matching completion check,
 * which plays the completed sound when it passes. FindNecessaryAssets, also reached through
 * Restart, resets counters and slot flags and prepares level assets according to current.
 */
using DalbeNo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace SandWars
{
    public class ObjectiveSettings
    {
        #region Fields
     
        /// <summary>
        /// Completion check, one per Objective value, stored in objectiveCleared.
        /// </summary>
        private delegate bool ClearedObjectives();      // pointer to cleared functions
        /// <summary>
        /// Per-frame update; the objective is passed in so one handler can branch on it when
        /// spawning.
        /// </summary>
        private delegate ObjectiveCondition UpdateObjective(float elapsed, Objective objective);        // point to objective functions

        /// <summary>
        /// Values serve as indices into both delegate arrays, and Count sizes them, so new
        /// objectives must go before Count.
        /// </summary>
        public enum Objective
        {
            Drills = 0,
            Survivors,
            BuildBase,
            OlMightyBasterd,
            Count,
        }

        /// <summary>
        /// Idle means the objective is still running; of the update handlers, only UpdateBoss
        /// returns Completed.
        /// </summary>
        public enum ObjectiveCondition
        {
            Failed,
            Idle,
            Completed,
            Count,
        }

        public enum WhatHasfailed
        {
            Drill=0,
            BaseDefence,
            Survivorpod,
            TurretPod,
            Count,
        }
        /// <summary>
        /// Indexed by WhatHasfailed, so entry order must match that enum; each message carries a
        /// line break for display.
        /// </summary>
        string[] failedWithWhat = new string[(int)WhatHasfailed.Count]
        {
            "Drill \n was destroyed",
            "Base defence \n was destroyed",
            "Survivorpod \n was destroyed",
            "Turretpod \n was destroyed",
        };

        /// <summary>
        /// Size of skySpawnings. BeginObjective draws its index from SkyPositions.Count, so that
        /// list must hold no more than this many entries.
        /// </summary>
        private const int ObjectiveSpawnPositions = 10;

        public bool BaseHasBeenHit = false;                // flag for when base has been hit
        /// <summary>
        /// Incremented for each pod spawned in BeginObjective and decremented for each delivery in
        /// CheckAgainstDropOff.
        /// </summary>
        public int ActiveObjects = 0;                      // the number is objects that are active in the sky

        public bool BossIsActive = false;                   // has the boss been spawned

        private ClearedObjectives[] objectiveCleared = new ClearedObjectives[(int)Objective.Count];     // cleared objective pointer array to point to corresponding level-function
        private UpdateObjective[] objectiveUpdates  = new UpdateObjective[(int)Objective.Count];        // updated objective pointer array to point to correspoding level-funtion
        /// <summary>
        /// True while a spawned pod from that slot has not yet been delivered.
        /// </summary>
        private bool[] skySpawnings = new bool[ObjectiveSpawnPositions];                                // boolean represent available positions
        /// <summary>
        /// Counts down only while StartObjective is true; FindNecessaryAssets does not reset it.
        /// </summary>
        private float startObjectiveTimer = 2.0f;                                                       // wait for a few seconds before spawning first item

        public bool ObjectiveHasFailed = false;                                                        // has the user failed
        /// <summary>
        /// BeginObjective clears this after each spawn, so it must be set again before the next pod
        /// appears.
        /// </summary>
        public bool StartObjective = false;                                                            // ready to start objective
        public bool ObjectiveCleared = false;      
        public Objective current;                                                                      // current objective

        public int startingLives = 2;
        private string currentFail = string.Empty;

        public bool objectiveUnderAttack = false;

        public ParticleSystemPackage survivorPodDropped;

        /// <summary>
        /// Compared against TotalSurvivors in ClearedSurvivor.
        /// </summary>
        int survivorsPickedUp = 0;
        public int TotalSurvivors;

        int ammoPickedUp = 0;
        public int AmmoTotal;
        #endregion

        public void SetStartingLives(int lives)
        {
            startingLives = lives;
        }

        public Objective CurrentObjective()
        {
            return current;
        }
        public void SetFailedString(WhatHasfailed what)
        {
            currentFail = failedWithWhat[(int)what];
        }
        /// <summary>
        /// The level number is compared as an int to Objective values: 2 (BuildBase) sets
        /// AmmoTotal, 1 (Survivors) sets TotalSurvivors, and other levels change nothing.
        /// </summary>
        public void SetCurrentCollection(int currentLevel,int total)
        {
            if (currentLevel == (int)Objective.BuildBase)
                AmmoTotal = total;
            else if (currentLevel == (int)Objective.Survivors)
                TotalSurvivors = total;
        }
        public void SetBossState(bool state)
        {
            BossIsActive = state;
        }
        public bool StillHasActiveObjects()
        {
            return ActiveObjects > 0;
        }
        public string WhyFailed()
        {
            return currentFail;
        }
        /// <summary>
        /// Loads the particle texture through Arena.Content, so content loading must be available
        /// before construction.
        /// </summary>
        public ObjectiveSettings()
        {
            // adding pointers for updates
            objectiveUpdates[(int)Objective.Drills] = UpdateDrill;
            objectiveUpdates[(int)Objective.Survivors] = UpdateSurvivor;
            objectiveUpdates[(int)Objective.BuildBase] = UpdateBase;
            objectiveUpdates[(int)Objective.OlMightyBasterd] = UpdateBoss;

            // adding pointers for Cleared events
            objectiveCleared[(int)Objective.Drills] = ClearedDrill;
            objectiveCleared[(int)Objective.Survivors] = ClearedSurvivor;
            objectiveCleared[(int)Objective.BuildBase]= ClearedBase;
            objectiveCleared[(int)Objective.OlMightyBasterd] = ClearedBoss;

            // defining particle emitter setup to be activated when survivor has been delivered
            survivorPodDropped = new ParticleSystemPackage
            {
                ParticleData = new ParticleData(numParticles: 50),
                ParticleTexture = Arena.Content.Load<Texture2D>(@"ParticleTexture\StarParticle"),
                ParticleEmitter = new RectangularEmitter(offset: new Vector3(0.0f, 0.0f, 0.0f), width: 7, height: 7, normal: new Vector3(0.0f, 0.0f, 1f), speed: 10.0f, speedVariance: 4.0f,
                    initializer: (ref Particle particle, ref Random randomizer) =>
                    {
                        // Particles start at full energy with size between 3 and 4, since
                        // NextDouble lies in [0, 1).
                        particle.Color = Color.AliceBlue;
                        particle.Energy = 1.0f;
                        particle.Mass = 1.0f;
                        particle.Rotation = 0.0f;
                        particle.Size = 3.0f + (float)randomizer.NextDouble();

                        particle.DeltaColor = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
                        // Only energy changes over a particle's life; color, rotation and size
                        // deltas are zero.
                        particle.DeltaEnergy = -0.8f;
                        particle.DeltaRotation = 0.0f;
                        particle.DeltaSize = 0.0f;
                    }),
            };
        }

        /// <summary>
        /// The level argument is ignored; the reset depends on current, as last set by
        /// ObjectiveUpdate.
        /// </summary>
        public void Restart(int currentLevel)
        {
            FindNecessaryAssets();
        }

        public void FindNecessaryAssets()
        {
            survivorsPickedUp = 0;
            ammoPickedUp = 0;
            ActiveObjects = 0;
            ObjectiveHasFailed = false;
            objectiveUnderAttack = false;
            BaseHasBeenHit = false;
            // Frees every sky slot so spawning can use any position again.
            for (int idx = 0; idx < ObjectiveSpawnPositions; idx++)
            {
                skySpawnings[idx] = false;
            }
            // Base wall health is reset only for BuildBase and Survivors; turret buffers are
            // created for every objective except Drills.
            if (current == Objective.BuildBase || current == Objective.Survivors)
            {
                Arena.AssetManager.BaseWall.ResetHealth();
            }
            if (current != Objective.Drills)
            {
                Arena.AssetManager.ObjectiveManager.CreateTurretBuffer();
            }
        }

        /// <summary>
        /// Plays the completed sound whenever the check passes, so repeated calls after success
        /// replay it.
        /// </summary>
        public bool ClearedObjective(Objective objective)
        {
            return objectiveCleared[(int)objective]();
        }
     
        public ObjectiveCondition ObjectiveUpdate(Objective objective, float elapsed)
        {
            // Stored before dispatch so that FindNecessaryAssets later acts on the most recently
            // updated objective.
            current = objective;
            return objectiveUpdates[(int)objective](elapsed, objective);
        }

        void BeginObjective(float elapsed, Objective objective)
        {
            if (StartObjective == true)
            {
                startObjectiveTimer -= elapsed;
                if (startObjectiveTimer < 0)
                {
                    // When the random slot is occupied, the method returns without resetting the
                    // timer, so the next frame tries another random index; with every slot busy it
                    // keeps retrying.
                    int idx = Arena.Random.Next(Arena.AssetManager.ObjectiveManager.SkyPositions.Count);
                    var destination = Arena.AssetManager.ObjectiveManager.SkyPositions[idx].Destination;
                    var sky = Arena.AssetManager.ObjectiveManager.SkyPositions[idx].Start;

                    if (skySpawnings[idx] == true)      // the position is already being used
                        return;

                    // Sets a 5 second gap before the next spawn.
                    startObjectiveTimer = 5.0f;
                    StartObjective = false;     
                    skySpawnings[idx] = true;                    
                    
                    if (objective == Objective.Survivors)
                    {
                        ObjectiveItem newSurvivor = new SurvivorPod(sky, destination, idx);
                        Arena.AssetManager.LevelItems.Add(newSurvivor);
                        Arena.AssetManager.AddToScene(newSurvivor);
                    }
                    else if (objective == Objective.BuildBase)
                    {
                        ObjectiveItem turret = new TurretPod(sky, destination, idx);
                        Arena.AssetManager.LevelItems.Add(turret);
                        Arena.AssetManager.AddToScene(turret);
                    }
                    // Counted for any objective that reaches here, though only BuildBase and
                    // Survivors add an item.
                    ActiveObjects++;
                }
            }
        }

        /// <summary>
        /// For each carrying player, tests the cargo against up to four concrete bases by squared
        /// 2D distance. With radius 5, an offset of (3,4) gives 25, which is not less than 25, so
        /// it misses; an offset of (3,3) gives 18, which is accepted.
        /// </summary>
        void CheckAgainstDropOff()
        {
            for (int idx = 0; idx < Arena.Players.PlayerCount; idx++)
            {
                if (Arena.Players.Player(idx).IsCarrying() == false)
                    continue;

                ObjectiveItem dropoff = Arena.Players.Player(idx).DropOffCargo();


                for (int jdx = 0; jdx < 4; jdx++)
                {
                    var concreteBase = Arena.AssetManager.ObjectiveManager.GetConcretBase(jdx);

                    // Slots nulled after a turret is built are skipped.
                    if (concreteBase == null)
                        continue;
                    float baseRadii = concreteBase.radius;

                    float x = dropoff.Position().x - concreteBase.Position().x;
                    float y = dropoff.Position().y - concreteBase.Position().y;

                    if (baseRadii * baseRadii > x * x + y * y)
                    {
                        if (dropoff.ItemType == AllItems.SurvivorPod)
                        {
                            // Frees the pod's sky slot so BeginObjective may reuse it.
                            skySpawnings[((SurvivorPod)dropoff).SkyIndex] = false;

                            // Moves the emitter to the base before bursting 20 particles there.
                            survivorPodDropped.ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation((Microsoft.Xna.Framework.Vector3)concreteBase.Position());
                            survivorPodDropped.ParticleEmitter.BurstEmit(20);
                            Arena.ParticleSystemManager.Play(survivorPodDropped, ParticleSystemID.SurvivorPodDropped);
                            Arena.SoundManager.PlaySound(SoundCue.DropOffSound, false);
                            Arena.Players.Player(idx).DestroyItem();
                            survivorsPickedUp++;
                        }
                        else if (dropoff.ItemType == AllItems.AmmoPod)
                        {
                            skySpawnings[((TurretPod)dropoff).SkyIndex] = false;

                            ammoPickedUp++;
                            Arena.Players.Player(idx).DestroyItem();
                            // Replaces the base with a turret 3 units higher in z; that base slot
                            // is empty afterwards and accepts no further pods.
                            Arena.AssetManager.ObjectiveManager.NullConcreteBase(jdx);
                            Arena.AssetManager.ObjectiveManager.CreateTurret(new Vault.Vector3(concreteBase.Position().x, concreteBase.Position().y, concreteBase.Position().z + 3), jdx, true);

                            Arena.SoundManager.PlaySound(SoundCue.DropOffSound, false);
                        }
                        ActiveObjects--;
                        // Stops after the first base in range, so one cargo is credited only once.
                        break;
                    }
                }
            }
        }

        ObjectiveCondition UpdateBase(float elapsed, Objective objective)
        {
            // Drop-offs run before spawning, so a slot freed this frame can already be picked.
            CheckAgainstDropOff();
            BeginObjective(elapsed, objective);

            // Failure comes from ObjectiveManager. This update never returns Completed; completion
            // is left to ClearedBase.
            if (Arena.AssetManager.ObjectiveManager.HasFailed == true)
                return ObjectiveCondition.Failed;

            return ObjectiveCondition.Idle;
        }

        ObjectiveCondition UpdateSurvivor(float elapsed, Objective objective)
        {
            CheckAgainstDropOff();
            BeginObjective(elapsed, objective);
            if (Arena.AssetManager.ObjectiveManager.HasFailed == true)
                return ObjectiveCondition.Failed;

            return ObjectiveCondition.Idle;
        }

        ObjectiveCondition UpdateDrill(float elapsed, Objective objective)
        {
            // Idle as long as the drill is active; an inactive drill means failure.
            if (Arena.AssetManager.ObjectiveManager.Drill.ActiveItem == true)
                return ObjectiveCondition.Idle;
            return ObjectiveCondition.Failed;
        }

        ObjectiveCondition UpdateBoss(float elapsed, Objective objective)
        {
            // Reports Completed whenever BossIsActive is false, so SetBossState(true) must precede
            // the first update or the objective completes at once.
            if (BossIsActive == true)
            {
                return ObjectiveCondition.Idle;
            }
            return ObjectiveCondition.Completed;

        }

        // whenever an objective is completed, the appropriate function is called
        bool ClearedBase()
        {
            // There is no condition here: the base objective reports cleared on every call.
            Arena.SoundManager.PlaySound(SoundCue.MissionCompleted, true);
            return true;
        }
    
        bool ClearedDrill()
        {
            // Same test UpdateDrill uses for Idle: the drill surviving counts as cleared.
            if (Arena.AssetManager.ObjectiveManager.Drill.ActiveItem == true)
            {
                Arena.SoundManager.PlaySound(SoundCue.MissionCompleted, true);
                return true;
            }
            return false;
        }

        bool ClearedSurvivor()
        {
            // Uses >=, so a TotalSurvivors of 0 clears immediately; with 3, three deliveries are
            // needed.
            if (survivorsPickedUp >= TotalSurvivors)
            {
                Arena.SoundManager.PlaySound(SoundCue.MissionCompleted, true);
                return true;
            }
            return false;
        }

        bool ClearedBoss()
        {
            // Cleared as soon as the boss flag is off, matching UpdateBoss.
            if (BossIsActive == false)
            {
                Arena.SoundManager.PlaySound(SoundCue.MissionCompleted, true);
                return true;
            }
            return false;
        }

    }

}
