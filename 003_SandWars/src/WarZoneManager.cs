/*
 * Runs the fixed chain of four war zone missions. The constructor loads the four mission assets
 * and their intro sequences, sets up the global enemy manager, in-game GUI and players, and builds
 * the first level. Update forwards to the current level and checks its objective. A failed
 * objective holds the War state for 1.3 s before Failed is returned. NextMission moves the index
 * forward, tears down the previous mission's shared state and builds the next level with its
 * intro. It returns false once there is no mission left.
 */
using Microsoft.Xna.Framework;
using Vault;
using Vault.Scene;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using MissionTester;

namespace SandWars
{
    public class WarZoneManager
    {
        /// <summary>
        /// The index starts at 0 and selects the mission and intro sequence. It is also cast to
        /// GameModeType and to the objective passed to ObjectiveManager.
        /// </summary>
        private int currentLevel;
        private bool failedButWhat = false;
        private float failedTimer = 1.3f;
        private WarZoneLevel level;
        private ContentManager content;
        private MissionTester.MissionData[] missions;
        private IntroSequence[] sequences;
        /// <summary>
        /// Count is 4 and sizes both the missions and sequences arrays.
        /// </summary>
        private enum CurrentWarzone{ Level1, Level2, Level3, Level4, Count }
        private WarState savedNext;

        public WarZoneManager(SandWars game)
        {
            content = new ContentManager(game.Services, "Content");
            missions = new MissionData[(int)CurrentWarzone.Count];

            // The enemy manager is created before any level is built.
            Arena.EnemyManager = new EnemyManager();

            missions[0] = new MissionData(content.Load<MissionTester.MissionData>(@"WarZones\War01"));
            missions[1] = new MissionData(content.Load<MissionTester.MissionData>(@"WarZones\War02"));
            missions[2] = new MissionData(content.Load<MissionTester.MissionData>(@"WarZones\War03"));
            missions[3] = new MissionData(content.Load<MissionTester.MissionData>(@"WarZones\War04"));

            sequences = new IntroSequence[(int)CurrentWarzone.Count];
            sequences[0] = new DrillIntro();
            sequences[1] = new SurvivorIntro();
            sequences[2] = new TurretIntro();
            sequences[3] = new BossIntro();

            Arena.InGameGui = new Gui();

            Arena.Players.CreatePlayers();

            // currentLevel is still 0 here, so the first level uses mission War01.
            level = new WarZoneLevel(missions[currentLevel].mission, (GameModeType)currentLevel);
            // ResetExtras is called for every player with its own index.
            SaveData();
        }

        public void LoadIntroSequence()
        {
            // The constructor does not call this, so the first intro must be loaded by whoever
            // creates the manager.
            level.LoadIntro(sequences[currentLevel], missions[currentLevel].mission);
        }

        public WarState Update(float elapsed)
        {
            WarState mainState = level.Update(elapsed);

            // The objective is updated every frame, including during the failure countdown.
            ObjectiveSettings.ObjectiveCondition objCond = Arena.AssetManager.ObjectiveManager.ObjectiveUpdate((ObjectiveSettings.Objective)CurrentLevel, elapsed);
            // Once a failure is noted, later objective results are ignored until the countdown
            // ends.
            if (!failedButWhat)
            {
                switch (objCond)
                {
                    case ObjectiveSettings.ObjectiveCondition.Failed:
                        failedButWhat = true;
                        savedNext = WarState.Failed;
                        break;
                }
            }
            if (failedButWhat)
            {
                // The level keeps running for 1.3 s of game time. At 60 fps, that is about 78
                // frames returning War.
                failedTimer -= elapsed;
                if (failedTimer < 0f)
                {
                    failedButWhat = false;
                    // The one-argument Fade also sets the previous draw state back to
                    // CharacterScreen.
                    Arena.FadeAttributes.Fade(false);
                    mainState = savedNext;
                    // The timer is restored so a later failure waits the full 1.3 s again.
                    failedTimer = 1.3f;
                }
                else
                {
                    // During the wait, the state returned by the level is discarded.
                    return WarState.War;
                }
            }

            return mainState;
        }

        public void Draw()
        {
            level.Draw();
        }

        public void Restart()
        {
            level.Restart(currentLevel);
            Arena.AssetManager.ObjectiveManager.Restart(CurrentLevel);
            Arena.WarZone.CompletedButWait = false;
            // Clearing the flag drops any failure countdown that is still pending.
            failedButWhat = false;
        }

        public void UnloadAll()
        {
            LevelInherit.Unload();
        }

        private void PrepareForNextMission()
        {
            // These steps clear the previous mission's intro, events, enemies, assets and God
            // state before the next level is constructed.
            Arena.WarZone.Sequence.Unload();
            Level.WarIsOn = true;
            Arena.Event.AllEvents().Clear();
            Arena.EnemyManager.NextLevel();
            Arena.AssetManager.Unload();
            Arena.God.Reset();
        }

        public void SaveData()
        {
            for (int i = 0; i < Arena.Players.PlayerCount; ++i)
            {
                Arena.Players.Player(i).ResetExtras(i);
            }
        }

        public bool NextMission()
        {
            // The index is incremented even when false is returned, so after the last mission
            // CurrentLevel reports 4.
            currentLevel++;
            if (currentLevel >= missions.Length)
            {
                return false;
            }
            else
            {
                // Teardown comes first, then player extras are reset, then the new level and its
                // intro are built and ammo storage is restarted.
                PrepareForNextMission();
                SaveData();
                level = new WarZoneLevel(missions[currentLevel].mission, (GameModeType)currentLevel);
                LoadIntroSequence();
                Arena.AmmoStorage.RestartAmmoStorage();
                return true;
            }
        }

        public int CurrentLevel
        {
            get{ return currentLevel; }
        }
    }
}
