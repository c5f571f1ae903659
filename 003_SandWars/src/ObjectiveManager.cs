/*
 * Builds a level's objective pieces from map items for each game mode: the drill, the base walls,
 * the sky spawn points, four concrete drop-off bases and stationary turrets on them. It hands
 * objective state such as lives, the current objective, failure text and boss status to an
 * ObjectiveSettings instance. CreateTurretBuffer has to run before any turret is created, because
 * the turret slots start empty. turretCount picks the next slot and is set back to 0 by the reload
 * and restart methods. The restart methods put the stored bases back into collision, the scene and
 * the level item list.
 */
using System;
using System.Collections.Generic;
using Vault;

namespace SandWars
{
    public class ObjectiveManager
    {
        /// <summary>
        /// Sky points made from ObjectiveSpawn items. The WarBoss load clears them.
        /// </summary>
        List<SkyObjects> objectivePositions = new List<SkyObjects>();

        /// <summary>
        /// Z-axis turn for each drop-off base, in the order BaseDropOff items are met: 3π/2, π/2,
        /// π, then 0.
        /// </summary>
        float[] rotationConcrete = new float[] { (float)System.Math.PI / 2 * 3, (float)System.Math.PI / 2 * 1, (float)System.Math.PI, 0 };

        Vector3 bossSpawnPosition = new Vector3();

        /// <summary>
        /// True marks a base index as taken, so GetConcretBase returns null for it.
        /// </summary>
        bool[] ConcretePlaceFull = new bool[4];
        /// <summary>
        /// Fixed at four slots, indexed by the order BaseDropOff items appear in the map list.
        /// </summary>
        BaseConcrete[] baseDropOff = new BaseConcrete[4];
        StationaryTurret[] turrets = new StationaryTurret[4];

        DalbeNo.Collide.Mesh[] turretMeshes = new DalbeNo.Collide.Mesh[4];
        List<DalbeNo.Collide.Mesh> temporaryMeshes = new List<DalbeNo.Collide.Mesh>();

        /// <summary>
        /// Turret sweep range for each concrete index; index 0 spans π/2 to 2π and index 1 spans
        /// -π/2 to π.
        /// </summary>
        TurretSearch[] turretAngle = new TurretSearch[] { new TurretSearch((float)System.Math.PI / 2.0f, (float)System.Math.PI / 2.0f * 4.0f),
                                                          new TurretSearch(-(float)System.Math.PI / 2.0f, (float)System.Math.PI),
                                                          new TurretSearch(-(float)System.Math.PI, (float)System.Math.PI / 2.0f),
                                                          new TurretSearch(0, (float)System.Math.PI / 2.0f * 3.0f),
        };

        /// <summary>
        /// Restarts the settings for the given objective, rewinds the turret slot counter and frees
        /// all four base places.
        /// </summary>
        public void ReloadObjective(int objective)
        {
            turretCount = 0;
            objectiveSettings.Restart(objective);

            for(int i = 0; i < 4; i ++)
            {
                ConcretePlaceFull[i] = false;
            }

        }

        /// <summary>
        /// Next free slot in turrets. CreateTurret needs it to be below four.
        /// </summary>
        int turretCount = 0;

        private ObjectiveSettings objectiveSettings;

        public ObjectiveManager()
        {
            objectiveSettings = new ObjectiveSettings();
        }

        public Vector3 BossRespawnPosition
        {
            get { return bossSpawnPosition; }
        }

        public TurretSearch TurretAngle(int concreteIndex)
        {
            return turretAngle[concreteIndex];
        }

        Drill drill;

        public Drill Drill { get { return drill; } }

        /// <summary>
        /// In WarBoss, LoadObjectivePositions must run before LoadTurretsAndBase, because the
        /// turrets are placed at the bases it creates. The sky points it also builds are then
        /// cleared, so boss mode has none. Modes without a case load nothing.
        /// </summary>
        public void LoadData(GameModeType type, List<MissionTester.ItemData.Item> items)
        {
            switch (type)
            {
                case GameModeType.WarDrill:
                    {
                        LoadDrill(items);
                        break;
                    }
                case GameModeType.WarSurvivor:
                    {
                        LoadBase(items);
                        LoadObjectivePositions(items);
                        break;
                    }
                case GameModeType.WarGather:
                    {
                        LoadBase(items);
                        LoadObjectivePositions(items);
                        break;
                    }
                case GameModeType.WarBoss:
                    {
                        SetBossPosition(items);
                        LoadObjectivePositions(items);
                        LoadTurretsAndBase(items);
                        this.objectivePositions.Clear();
                        break;
                    }
            }
        }

        /// <summary>
        /// Puts the walls in the scene and resets them for each DrillEnd item. It then adds four
        /// walls per DrillEnd, creates one non-animated turret on each of the four bases, and adds
        /// the walls to the scene again.
        /// </summary>
        private void LoadTurretsAndBase(List<MissionTester.ItemData.Item> items)
        {
            Arena.AssetManager.BaseWall.AddToScene();

            turretCount = 0;

            float rotation = (float)System.Math.PI / 2.0f;
            float wallRotation = (float)0;

            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Type == "DrillEnd")
                {
                    Arena.AssetManager.BaseWall.Restart();
                    for (int j = 0; j < 4; j++)
                    {
                        // The rotation carries on across items: the first DrillEnd gets π/2, π,
                        // 3π/2 and 2π, and a second one continues from 5π/2.
                        wallRotation += rotation;
                        Arena.AssetManager.BaseWall.AddWall(new Wall(items[i].Position, wallRotation, j));

                    }
                }
            }
            Arena.AssetManager.BaseWall.AddToScene();

            for (int i = 0; i < 4; i++)
            {
                CreateTurret(baseDropOff[i].Position(), i, false);

            }

        }

        /// <summary>
        /// Must run before CreateTurret, LoadTurretsAndBase or RestartWorm, which call
        /// StartupTurret on these slots.
        /// </summary>
        public void CreateTurretBuffer()
        {
            for (int i = 0; i < 4; i++)
                turrets[i] = new StationaryTurret();
        }

        /// <summary>
        /// Starts the turret in the next slot, adds it to the scene and the level items, then
        /// advances the slot counter.
        /// </summary>
        public void CreateTurret(Vector3 position, int concreteIndex, bool animate)
        {
            turrets[turretCount].StartupTurret(position, concreteIndex, animate);
            Arena.AssetManager.AddToScene(turrets[turretCount]);
            Arena.AssetManager.LevelItems.Add(turrets[turretCount]);

            // Without animation, the turret is marked as finished animating right away.
            if (!animate)
            {
                turrets[turretCount].SetTurretAnimationComplete();
            }
            
            turretCount++;

        }

        /// <summary>
        /// Uses the position set by SetBossPosition, or the zero vector if that has not run.
        /// </summary>
        public void SpawnBoss()
        {
            Arena.EnemyManager.CreateEnemy(bossSpawnPosition, EnemyTypes.OlMightyBasterd, 0);
        }



        /// <summary>
        /// Adds the same four-wall ring per DrillEnd as LoadTurretsAndBase, but without resetting
        /// the walls and without turrets.
        /// </summary>
        private void LoadBase(List<MissionTester.ItemData.Item> items)
        {
            float rotation = (float)System.Math.PI / 2.0f;
            float wallRotation = (float)0;

            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Type == "DrillEnd")
                {
                    for (int j = 0; j < 4; j++)
                    {
                        wallRotation += rotation;
                        Arena.AssetManager.BaseWall.AddWall(new Wall(items[i].Position, wallRotation, j));
                    }
                }
            }
            Arena.AssetManager.BaseWall.AddToScene();
        }


        /// <summary>
        /// Handles two item types. ObjectiveSpawn yields a sky point whose Start sits high on the
        /// far side of the map origin. For a spawn at (10, 20, 8), the position drops to (10, 20,
        /// 3) and Start becomes (-20, -40, 100); SkyObjects takes Start first, so the lowered spawn
        /// point becomes Destination. BaseDropOff creates a concrete base.
        /// </summary>
        private void LoadObjectivePositions(List<MissionTester.ItemData.Item> items)
        {
            objectivePositions.Clear();
            // Counts drop-off bases from 0 on each call, which picks both the slot and the
            // rotation.
            int index = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Type == "ObjectiveSpawn")
                {

                    Vector3 position = items[i].Position;
                    position.z -= 5;

                    Vector3 destination = new Vector3(0, 0, position.z) - position;
                    destination *= 2f;
                    destination.z += 100;

                    objectivePositions.Add(new SkyObjects(destination, position));
                }

                if (items[i].Type == "BaseDropOff")
                {
                    Vector3 position = items[i].Position;
                    // Sets the base half a unit above the terrain height at its x, y.
                    position.z = Arena.Heightmap[position.x, position.y]	+ 0.5f;

                    baseDropOff[index] = new BaseConcrete(position);
                    // Halves the model's scale before turning it by this base's entry in
                    // rotationConcrete.
                    Matrix3x3 temp = Matrix3x3.Identity * 0.5f;
                    baseDropOff[index].Model.Local.Orientation *= temp * Matrix3x3.Rotation(rotationConcrete[index], 0, 0, 1);

                    Arena.AssetManager.LevelItems.Add(baseDropOff[index]);
                    Arena.AssetManager.AddToScene(baseDropOff[index]);

                    index++;
                }
            }
        }

        /// <summary>
        /// Ignores the items and writes the fixed point (-100, 0, -80) through the ObjectiveManager
        /// held by Arena.AssetManager.
        /// </summary>
        private void SetBossPosition(List<MissionTester.ItemData.Item> items)
        {
            Arena.AssetManager.ObjectiveManager.bossSpawnPosition = new Vector3(-100, 0, -80);
        }

        public void NullConcreteBase(int index)
        {
            ConcretePlaceFull[index] = true;
            
        }

        /// <summary>
        /// Returns the base even when its place is marked full.
        /// </summary>
        public BaseConcrete ForceConcreteBase(int index)
        {
            return baseDropOff[index];
        }
        public BaseConcrete GetConcretBase(int index)
        {
            if(ConcretePlaceFull[index] == true)
            {
                return null;
            }
            
            return baseDropOff[index];
     
        }

        public void SetBossActive()
        {
            objectiveSettings.BossIsActive = true;
        }
        
        /// <summary>
        /// Rebuilds the boss layout on the existing bases. It frees every place, registers each
        /// base again as static collision, scene model and level item, and gives each a fresh
        /// non-animated turret, reusing the slots from 0. The walls are then removed from AI.
        /// </summary>
        public void RestartWorm()
        {
            Arena.AssetManager.BaseWall.AddToScene();

            turretCount = 0;

            for (int i = 0; i < 4; i++)
            {

                ConcretePlaceFull[i] = false;
                God.Add(baseDropOff[i], CollisionType.Static);

                Arena.Scene.Add(baseDropOff[i].Model);

                Arena.AssetManager.LevelItems.Add(baseDropOff[i]);
                CreateTurret(baseDropOff[i].Position(), i, false);

            }
            Arena.AssetManager.BaseWall.RemoveFromAI();

        }
        /// <summary>
        /// Like RestartWorm but without turrets; it also resets the walls before adding them to the
        /// scene, and it rewinds the turret counter at the end.
        /// </summary>
        public void RestartBase()
        {
            Arena.AssetManager.BaseWall.Restart();
            Arena.AssetManager.BaseWall.AddToScene();
            for (int i = 0; i < 4; i++)
            {

                ConcretePlaceFull[i] = false;
                
                God.Add(baseDropOff[i], CollisionType.Static);

                Arena.Scene.Add(baseDropOff[i].Model);
                
                Arena.AssetManager.LevelItems.Add(baseDropOff[i]);
                
            }
            turretCount = 0;
        }

        /// <summary>
        /// The check goes through Arena.AssetManager.ObjectiveManager, while the restart applies to
        /// this instance's drill. It does nothing if the drill is already active.
        /// </summary>
        public void RestartDrill()
        {
            if (!Arena.AssetManager.ObjectiveManager.Drill.ActiveItem)
            {
                this.Drill.ActiveItem = true;
                this.Drill.Restart();
            }
        }


        public void SetObjectiveCollection(int currentLevel, int total)
        {
            objectiveSettings.SetCurrentCollection(currentLevel, total);
        }

        public bool ClearedObjective(ObjectiveSettings.Objective objective)
        {
            return objectiveSettings.ClearedObjective(objective);
        }

        public ObjectiveSettings.ObjectiveCondition ObjectiveUpdate(ObjectiveSettings.Objective objective, float elapsed)
        {
            // ObjectiveUpdate and the members below pass straight through to objectiveSettings.
            return objectiveSettings.ObjectiveUpdate(objective, elapsed);
        }

        /// <summary>
        /// Will let the game know if there are enough endgame skypoints to satisfy the currentGoal. 
        /// </summary>
        public bool ActiveObjects()
        {
            return objectiveSettings.StillHasActiveObjects();
        }

        public Int32 StartingLives
        {
            get { return objectiveSettings.startingLives; }
            set { objectiveSettings.startingLives = value; }
        }

        public ObjectiveSettings.Objective Current
        {
            get { return objectiveSettings.current; }
            set { objectiveSettings.current = value; }
        }

        public bool StartObjective
        {
            get { return objectiveSettings.StartObjective; }
            set { objectiveSettings.StartObjective = value; }
        }

        public bool BaseHasBeenHit { get { return this.objectiveSettings.BaseHasBeenHit; } set { objectiveSettings.BaseHasBeenHit = value; } }

        public bool UnderAttack { get { return this.objectiveSettings.objectiveUnderAttack; } set { objectiveSettings.objectiveUnderAttack = value; } }

        public Vector3 Position { get; set; }

        public bool HasFailed { get { return objectiveSettings.ObjectiveHasFailed; } set { objectiveSettings.ObjectiveHasFailed = value; } }

        public void FindNecessaryAssets(int currentLevel)
        {
            ReloadObjective(currentLevel);
        }

        public void StartNewObjective()
        {
            objectiveSettings.StartObjective = true;
        }

        public void Restart(int currentLevel)
        {
             objectiveSettings.Restart(currentLevel);
        }

        public void SetBossState(bool state)
        {
            objectiveSettings.BossIsActive = state;
            
        }

        public string FailedWithWhat()
        {
            return objectiveSettings.WhyFailed();
        }

        public void SetCurrentFail(ObjectiveSettings.WhatHasfailed what)
        {
            objectiveSettings.SetFailedString(what);
        }

        /// <summary>
        /// Reads the position from Arena.AssetManager.SavedItems at the same index i as the
        /// DrillStart item, so both lists must be in the same order. The drill is placed at x 0, y
        /// 0, three units above the terrain height at that point. If there are several DrillStart
        /// items, the last one wins.
        /// </summary>
        private void LoadDrill(List<MissionTester.ItemData.Item> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Type == "DrillStart")
                {
                    Vector3 p = (Arena.AssetManager.SavedItems[i].Position);
                    float loc = Arena.Heightmap[p.x, p.y];

                    drill = new Drill(new Vector3(0, 0, loc + 3));
                }
            }
        }

        public float DeveloperScore { get; set; }

        /// <summary>
        /// Start is where a sky object begins, high up; Destination is the lowered spawn point.
        /// </summary>
        public class SkyObjects
        {
            public SkyObjects(Vector3 start, Vector3 destination)
            {
                Start = start;
                Destination = (destination);

            }
            public Vector3 Start { get; private set; }
            public Vector3 Destination { get; private set; }
        }

        /// <summary>
        /// Turret sweep limits in radians for one concrete base.
        /// </summary>
        public class TurretSearch
        {
            public TurretSearch(float min, float max)
            {
                AngleMin = min;
                AngleMax = max;
            }

            public float AngleMin { get; private set; }
            public float AngleMax { get; private set; }
        }

        /// <summary>
        /// Returns the live list, so changes made by callers show up here.
        /// </summary>
        public List<SkyObjects> SkyPositions { get { return objectivePositions; } }
    }
}
