/*
 * Runs a war level frame by frame and reports which game state should come next. Each Update
 * checks, in order: pause, a pending shop visit, the intro sequence, the players and objective,
 * the enemies, the collision world, whether all players have died, and a short delay after the
 * objective is done. The intro given to LoadIntro must be loaded before the first Update, because
 * UpdateIntro calls the sequence directly. Restart respawns the players, resets the level's
 * subsystems and replays the intro.
 */
using System;
using DalbeNo.Graphics;
using static DalbeNo.Collide;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using MissionTester;
using Vault;

namespace SandWars
{
    public class WarZoneLevel : LevelInherit
    {
        private bool introFinished = false;
        private GameModeType type = GameModeType.WarGather;

        private float completedButWaitTimer = 2f;

        /// <summary>
        /// Set when the war has stopped and the objective was cleared. While it is set, a 2 s
        /// countdown runs before Update returns Next.
        /// </summary>
        public bool CompletedButWait;
        private IntroSequence sequence;

        public WarZoneLevel(Mission mission, GameModeType type)
            {
                this.Type = type;
                Arena.WarZone = this;
                this.CompletedButWait = false;
                this.completedButWaitTimer = 2f;
                Load(mission,type);
                
            }

        // <Description>
        // Load an intro sequence into level state.
        // </Description>
        // <Input type="IntroSequence">Intro</Input>
        public void LoadIntro( IntroSequence sequence , MissionTester.Mission mission)
        {
            this.sequence = sequence;
            this.sequence.Load();
            introFinished = false;
        }



        public void UpdatePlayer( int playerIndex , float elapsed )
        {
            Arena.Players.UpdatePlayer(playerIndex, elapsed);
        }


        // <Description>
        // WarZoneLevel Update()
        // </Description> 
        // <Input type="float">elapsed</Input>
        // <Output type="WarState">return</Output>
        public WarState Update(float elapsed)
        {
            WarState state = WarState.War;
            if (CheckPause())
            {
                Arena.SoundManager.PauseAllSounds();
                Arena.SoundManager.PlaySound(SoundCue.MenuMusic, true);
                Arena.FadeAttributes.Fade(false, WarState.War);
                // Pausing returns before any update runs this frame, with all sounds paused and
                // menu music started.
                return (WarState.Pause);
            }
            if (Level.ShopLevel)
            {
                Arena.FadeAttributes.Fade(false,state);
                // The shop flag is consumed here, so PreShop is returned once per request.
                Level.ShopLevel = false;
                return (WarState.PreShop);
            }

            // While the intro runs, input, players, objective and enemies are skipped, but
            // God.Update below still runs.
            if (!UpdateIntro(elapsed))
            {
                state = UpdateInput();
                for (int i = 0; i < Arena.Players.PlayerCount; i++)
                {
                    UpdatePlayer(i, elapsed);
                }
                if (!Level.WarIsOn&&!CompletedButWait)
                {
                    // The game mode is cast to an objective through its numeric enum value. An
                    // uncleared objective fails the level at once.
                    if (!Arena.AssetManager.ObjectiveManager.ClearedObjective((ObjectiveSettings.Objective)(this.Type)))
                    {
                        Arena.FadeAttributes.Fade(true);
                        return (WarState.Failed);
                    }
                    // Setting the flag here means the objective is checked only once, when the war
                    // stops.
                    CompletedButWait = true;
                }
                // In boss mode the enemy manager is not updated.
                if (this.Type != GameModeType.WarBoss)
                {
                    Arena.EnemyManager.Update(elapsed);
                }
            }
            
            Arena.God.Update(elapsed);


            //Check whether all players are dead
            bool isAnyPlayerStillAlive = false;
            for (int i = 0; i < Arena.Players.PlayerCount; ++i)
            {
                if (!Arena.Players.Player(i).IsDead)
                {
                    isAnyPlayerStillAlive = true;
                }
            }

            // This check comes before the completion countdown, so losing all players wins even
            // during the 2 s wait.
            if (!isAnyPlayerStillAlive)
            {
                Arena.FadeAttributes.Fade(true, WarState.War);
                return WarState.ExitToHighscore;
            }

            if (CompletedButWait)
            {
                // With the timer at 2 and frames of 0.5 s, Next is returned on the fifth frame,
                // when the timer reaches −0.5. The timer is then set back to 2.
                completedButWaitTimer -= elapsed;
                if (completedButWaitTimer < 0)
                {
                    completedButWaitTimer = 2f;
                    CompletedButWait=false;
                    Arena.FadeAttributes.Fade(true, WarState.War);
                    return WarState.Next;
                }
            }

            return (state);
        }

        // <Description>
        // Update the intro.  Returns true if intro hasn't finished
        // </Description>
        // <Input type="float">Elapsed</Input>
        // <Output type="bool">Return</Output>
        private bool UpdateIntro(float elapsed)
        {
            // Returns true even on the frame the sequence finishes, so gameplay updates start on
            // the following frame.
            if (!introFinished)
            {
                if (sequence.Update(elapsed))
                {
                    introFinished = true;
                }
                return (true);
            }
            else
            {
                return (false);
            }

        }
        
        private void RestartIntro()
        {
            sequence.Restart();
            introFinished = false;
        }

        public void Restart( int currentLevel )
        {

            for (int i = 0; i < Arena.Players.PlayerCount; ++i)
            {
                // Only living players are restarted and placed at their start positions by player
                // index; saved data is applied to every player, dead or alive.
                if (!Arena.Players.Player(i).IsDead)
                {
                    Arena.Players.Player(i).Restart();
                    Arena.Players.Player(i).Spawn(Progress.StartPosition[i]);
                }
                Arena.Players.Player(i).SetSavedData(Arena.Players.SaveData[i]);
            }
            Level.WarIsOn = true;
            CompletedButWait = false;
            Arena.EnemyManager.Restart();
            // Enemies, assets for the given level index and ammo are reset before the intro
            // restarts.
            Arena.AssetManager.Restart(currentLevel);
            Arena.AmmoStorage.RemoveModels();
            Arena.AmmoStorage.RestartAmmoStorage();
            RestartIntro();
        }

        public GameModeType Type
        {
            get { return type; }
            private set { type = value; }
        }
        public IntroSequence Sequence
        {
            get { return sequence; }
        }

    }
}
