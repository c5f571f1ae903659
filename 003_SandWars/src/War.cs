/*
 * Runs a play session as a state machine over WarState. The session goes from the character screen
 * through missions, the shop, pause, failure and the ending, until it hands control back to the
 * menu. Load starts a background thread that builds the zone manager and dialogs and loads assets
 * while the character screen shows. Update runs the handler for updateState. When that handler
 * returns a different state, CheckRecentFade either switches at once or parks updates in Fade and
 * stores the target in nextState. Draw renders drawState and, at the fade's switch point, moves
 * both states to nextState and unloads the screen being left.
 */
using System;
using DalbeNo.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
    public class War : IGameState
    {
        /// <summary>
        /// updateState picks what Update runs and drawState what Draw renders. They differ only
        /// while a fade runs, and during that time nextState holds the state to enter.
        /// </summary>
        private WarState updateState;
        private WarState drawState;
        private WarState nextState;
        private WarZoneManager manager;
        private PauseDialog pauseMenu;
        private FailedDialog failedMenu;
        private GameEnding mGameEnding;
        private SandWars game;
        private DalbeNo.Graphics.Manager graphics;
        private CharacterScreen mCharacterScreen;
        /// <summary>
        /// Load sets this to true, so UpdateWar passes every frame through UpdateDebug.
        /// </summary>
        private bool enableDebug;
        private bool stillFading;
        /// <summary>
        /// Tracks which camera the U debug key last installed, so each press swaps to the other
        /// one.
        /// </summary>
        private bool hasPerCamera;
        /// <summary>
        /// True until UpdateFailed has done its one-time sound setup. It is reset whenever the
        /// failed dialog is left.
        /// </summary>
        private bool runFailOnce = true;
        public War(SandWars game, DalbeNo.Graphics.Manager graphics)
        {
            this.game = game;
            this.graphics = graphics;
        }

        public void Load()
        {
            // Both states start on the character screen, which stays in background-loading mode
            // until AsyncLoad clears the flag.
            updateState = WarState.CharacterScreen;
            drawState = WarState.CharacterScreen;
            // Resets the wave counter so a new session begins from the first wave.
            EnemyLevel.Current = 0;
            Level.WarIsOn = true;
            enableDebug = true;
            Arena.Shop = new Shop();
            mGameEnding = new GameEnding(Arena.Content);
            mCharacterScreen = new CharacterScreen(Arena.Content);
            mCharacterScreen.IsBackgroundLoading = true;
            
            
            Arena.LoadThread = new System.Threading.Thread(() => { try { AsyncLoad(); } catch (Exception) when (Arena.LoadThread != System.Threading.Thread.CurrentThread) { } }); // a fault after a sign-out ends the loader, as Thread.Abort did
            Arena.LoadThread.Start();

            // Stops the game music at once if it is still playing when the session loads.
            if (Arena.SoundManager.soundCues[(int)SoundCue.GameMusic].IsPlaying == true)
            {
                Arena.SoundManager.soundCues[(int)SoundCue.GameMusic].Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
            }

            Arena.AmmoStorage.RestartAmmoStorage();
            Arena.FadeAttributes.Fade(false);
            
        }

        private void AsyncLoad()
        {
            // Runs on Arena.LoadThread. manager, pauseMenu and failedMenu are assigned only here,
            // while the main thread shows the character screen.
            manager = new WarZoneManager(game);

            pauseMenu = new PauseDialog("Pause");
            failedMenu = new FailedDialog("Failed");
            if (Arena.LoadThread != System.Threading.Thread.CurrentThread) return; // signed out: load aborted

            Arena.AssetManager.ObjectiveManager.FindNecessaryAssets(manager.CurrentLevel);
            manager.LoadIntroSequence();
            Arena.AssetManager.LoadContent();
            // Repeats the check after the long asset load, so a loader that has been replaced or
            // cleared is never marked finished.
            if (Arena.LoadThread != System.Threading.Thread.CurrentThread) return;

            // Clearing the flag and LoadThread signals that loading completed. Both happen only if
            // this thread is still the registered loader.
            mCharacterScreen.IsBackgroundLoading = false;
            Arena.LoadThread = null;
        }

        public void Unload()
        {
        }

        public GameState Update(float elapsed)
        {
            // Each handler returns the state for the next frame. A handler that returns the same
            // state keeps it, and no transition is made.
            WarState warState = updateState;
            switch (warState)
            {
                case WarState.CharacterScreen:
                    warState = mCharacterScreen.Update(elapsed);
                    break;
                case WarState.GameEnding:
                    warState = mGameEnding.Update(elapsed);
                    break;
                case WarState.Shop:
                    warState = Arena.Shop.Update();
                    break;
                case WarState.War:
                    warState = UpdateWar(elapsed);
                    break;
                case WarState.Fade:
                    // Fade does nothing here. Draw advances the fade and sets the next state once
                    // it reaches its switch point.
                    warState = WarState.Fade;
                    break;
                case WarState.Next:
                    warState = UpdateNext();
                    break;
                case WarState.Restart:
                    warState = UpdateRestart();
                    break;
                case WarState.PreShop:
                    warState = UpdatePreShop();
                    break;
                case WarState.Failed:
                    warState = UpdateFailed();
                    break;
                case WarState.Pause:
                    warState = UpdatePause();
                    break;
                case WarState.ExitToHighscore:
                    // Only these two states leave the war. They return a GameState directly and
                    // skip the transition check below.
                    return UpdateExitToHighscore();
                case WarState.Quit:
                    return UpdateQuit();
                default:
                    break;
            }

            if (updateState != warState)
            {
                CheckRecentFade(warState);
            }
            // Every other state keeps the game in the war zone.
            return GameState.WarZone;
        }
        private void CheckRecentFade(WarState next)
        {
            if (Arena.FadeAttributes.ShouldFadeInOut)
            {
                // With a fade requested, drawState takes the state that FadeAttributes records,
                // updates idle in Fade, and the new state waits in nextState until Draw reaches
                // the fade's switch point.
                Arena.Renderer.Fade.SetFade();
                drawState = Arena.FadeAttributes.PreviousDrawState;
                updateState = WarState.Fade;
                nextState = next;
            }
            else
            {
                // Without a fade, both states switch on this frame.
                updateState = next;
                drawState = next;
            }
        }

        public void Draw()
        {
            switch (drawState)
            {
                case WarState.War:
                    // War, Pause and Failed all render the particles and the zone first, so the
                    // dialogs appear over a scene that is not updated in those states.
                    Arena.ParticleSystemManager.Render();
                    manager.Draw();

                    break;
                case WarState.Pause:
                    Arena.ParticleSystemManager.Render();
                    manager.Draw();
                    pauseMenu.Draw();
                    break;
                case WarState.Failed:
                    Arena.ParticleSystemManager.Render();
                    manager.Draw();
                    // The failed dialog is given the current level every frame before it draws.
                    failedMenu.SetCurrentLevel(manager.CurrentLevel);
                    failedMenu.Draw();
                    break;
                case WarState.Shop:
                    Arena.Shop.Draw();
                    break;
                case WarState.GameEnding:
                    mGameEnding.Draw();
                    break;
                case WarState.CharacterScreen:
                    mCharacterScreen.Draw();
                    break;
                default:
                    break;
            }
            if (Arena.Renderer.Fade.Fading)
            {
                // Render returns true at the point where the screen switches. The character screen
                // or shop being left is unloaded then, and both states move to nextState.
                if (Arena.Renderer.Fade.Render(Arena.Elapsed))
                {
                    if (drawState == WarState.CharacterScreen)
                    {
                        mCharacterScreen.Unload();
                    }
                    else if (drawState == WarState.Shop)
                    {
                        Arena.Shop.UnloadShop();
                    }
                    updateState = nextState;
                    drawState = nextState;
                    stillFading = true;
                }
            }
            if (stillFading)
            {
                // After the switch, the fade keeps being rendered each frame until Fading turns
                // false.
                Arena.Renderer.Fade.Render(Arena.Elapsed);
                if (Arena.Renderer.Fade.Fading == false)
                {
                    stillFading = false;

                }
            }
        }
        

        private WarState UpdatePause()
        {
            // This runs every frame while paused, so pausing the sounds and requesting menu music
            // repeat on each frame.
            Arena.SoundManager.PauseAllSounds();
            Arena.SoundManager.PlaySound(SoundCue.MenuMusic, true);
            Dialog.ReturnStates ret = pauseMenu.Update();
            if (ret == Dialog.ReturnStates.Quit)
            {
                // Quitting stops all audio, unloads the characters and the sequence, and saves
                // each player's trophies under the player name plus "trophies", e.g. Player1 gives
                // Player1trophies.
                Arena.SoundManager.StopAllSounds();
                Arena.SoundManager.StopSound(SoundCue.GameMusic);
                Arena.DustflyView.UnloadCharacters();
                Arena.WarZone.Sequence.Unload();
                for (int i = 0; i < Arena.Players.PlayerCount; i++)
                {
                    Arena.Players.PlayerInfo.Container[i].SaveTrophies(Arena.Players.PlayerInfo.Container[i].Name+"trophies");
                }
                return WarState.Quit;
            }
            else if (ret == 0)
            {
                // A result of 0 is the ReturnStates member with value zero. It resumes play and
                // restores the paused sounds.
                Arena.SoundManager.StopSound(SoundCue.MenuMusic);
                Arena.SoundManager.UnPauseAllSounds();

                return WarState.War;
            }
            return WarState.Pause;
        }

        private WarState UpdateFailed()
        {
            if (runFailOnce)
            {
                // The failure sounds play once on entering Failed rather than on every frame.
                Arena.SoundManager.StopAllSounds();
                Arena.SoundManager.soundCues[(int)SoundCue.DustFlyCrash].Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
                Arena.SoundManager.PlaySound(SoundCue.MissionFailed, true);
                runFailOnce = false;
            }
            Dialog.ReturnStates ret = failedMenu.Update();
            if (ret == Dialog.ReturnStates.Quit)
            {
                Arena.DustflyView.UnloadCharacters();
                Arena.WarZone.Sequence.Unload();
                // Both exits request a fade back and reset runFailOnce for the next failure.
                Arena.FadeAttributes.Fade(true, WarState.War);
                runFailOnce = true;
                return WarState.Quit;
            }
            else if (ret == 0)
            {
                Arena.SoundManager.soundCues[(int)SoundCue.GameMusic].Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
                Arena.FadeAttributes.Fade(true, WarState.War);
                runFailOnce = true;
                // A retry goes through UpdateRestart, so it costs every player a life.
                return UpdateRestart();
            }
            return WarState.Failed;
        }

        private WarState UpdatePreShop()
        {
            // Takes a single frame: it sets up the shop for the player count, requests a fade and
            // moves on to Shop.
            Arena.Shop.Init(Arena.Players.PlayerCount);
            Arena.FadeAttributes.Fade(true, WarState.War);
            return WarState.Shop;
        }

        private WarState UpdateRestart()
        {
            bool playersAlive = false;
            for (int i = 0; i < Arena.Players.PlayerCount; ++i)
            {
                // Every player loses a life. A player whose Lives is still 0 or more afterwards
                // gets a restartTimer of 4 (1 life leaves 0 and play goes on), while a player who
                // reaches -1 is killed.
                Arena.Players.Player(i).Lives--;
                if (Arena.Players.Player(i).Lives >= 0)
                {
                    Arena.Players.Player(i).restartTimer = 4.0f;
                    playersAlive = true;
                }
                else
                {
                    Arena.Players.KillPlayer(i);
                }
            }

            // If any player is left, the level restarts with game music. Otherwise menu music
            // plays and the session fades out to the high scores.
            if (playersAlive)
            {
                manager.Restart();
                Arena.FadeAttributes.FadeOut();
                Arena.SoundManager.PlaySound(SoundCue.GameMusic, true);
                return WarState.War;
            }
            
            Arena.SoundManager.PlaySound(SoundCue.MenuMusic, true);
                Arena.FadeAttributes.Fade(true);
                return WarState.ExitToHighscore;
        }

        private WarState UpdateNext()
        {
            Arena.SoundManager.StopAllSounds();
            // When NextMission returns true, the objective is set by casting the level index and
            // the character screen is shown again. Otherwise the game ending is shown with the
            // objective reset to Drills.
            if (manager.NextMission())
            {
                Arena.AssetManager.ObjectiveManager.Current = (ObjectiveSettings.Objective)manager.CurrentLevel;

                Arena.SoundManager.soundCues[(int)SoundCue.DustFlyCrash].Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);

                Arena.SoundManager.PlaySound(SoundCue.MenuMusic, true);
                Arena.AssetManager.ObjectiveManager.FindNecessaryAssets(manager.CurrentLevel);
                Arena.FadeAttributes.Fade(false);
                return WarState.CharacterScreen;
            }
            else
            {
                Arena.AssetManager.ObjectiveManager.Current = ObjectiveSettings.Objective.Drills;
                Arena.FadeAttributes.Fade(false);
                return WarState.GameEnding;
            }
        }

        private WarState UpdateWar(float elapsed)
        {
            // Particle updates start before the pause check, so they also start on the frame that
            // pauses.
            Arena.ParticleSystemManager.StartAsyncUpdate();
            // A visible system guide overlay pauses the game.
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
            {
                return WarState.Pause;
            }

            WarState next = manager.Update(elapsed);
            
            return enableDebug ? UpdateDebug(next) : next;
        }
        /// <summary>
        /// Debug keys and buttons are checked after the zone update. Only the level skip replaces
        /// the state that the zone returned.
        /// </summary>
        private WarState UpdateDebug(WarState state)
        {
            for (int i = 0; i < Arena.Players.PlayerCount; ++i)
            {
                if (Arena.Input.Pressed((int)Arena.Players.PlayerInfo.Index(i), Microsoft.Xna.Framework.Input.Buttons.LeftShoulder))
                {
                    Arena.SoundManager.MuteAllSounds();
                }
            }

            if (Arena.Input.Pressed(Microsoft.Xna.Framework.Input.Keys.M))
            {
                Arena.SoundManager.MuteAllSounds();
            }
            if (Arena.Input.Pressed(Microsoft.Xna.Framework.Input.Keys.B))
            {
                Arena.Renderer.ShowBounds = !Arena.Renderer.ShowBounds;
            }
            if (Arena.Input.Pressed(Microsoft.Xna.Framework.Input.Keys.N)
                || Arena.Input.Pressed((int)Arena.Players.PlayerInfo.Container[0].Index, Microsoft.Xna.Framework.Input.Buttons.DPadRight))
            {
                // Sets the wave counter to the last wave of the current level, counted across
                // levels. With 5 waves in level one and 4 in level two, level one gives 4 and
                // level two gives 4 + 3 = 7. The "+= … - Current" forms reduce to plain
                // assignments.
                if (manager.CurrentLevel == 0)
                {
                    EnemyLevel.Current = EnemyLevel.Level1Waves - 1;
                }
                else if (manager.CurrentLevel == 1)
                {
                    EnemyLevel.Current += EnemyLevel.Level2Waves - 1 + EnemyLevel.Level1Waves - 1 - EnemyLevel.Current;
                }
                else if (manager.CurrentLevel == 2)
                {
                    EnemyLevel.Current += EnemyLevel.Level3Waves - 1 + (EnemyLevel.Level2Waves - 1) + (EnemyLevel.Level1Waves - 1) - EnemyLevel.Current;
                }

                Arena.FadeAttributes.Fade(true, WarState.War);
                
                return WarState.Next;

            }
            if (Arena.Input.Pressed(Microsoft.Xna.Framework.Input.Keys.D1))
            {
                // Keys 1, 2 and 3 set the first player's current weapon level and the matching
                // upgrade, cast from the weapon value.
                Arena.Players.Player(0).Gun.ChangeLevel(1);
                Arena.Players.Player(0).Upgrades.SetLevel((SelectableUpgrades)(Arena.Players.Player(0).Gun.CurrentWeapon), 1);
            }
            if (Arena.Input.Pressed(Microsoft.Xna.Framework.Input.Keys.D2))
            {
                Arena.Players.Player(0).Gun.ChangeLevel(2);
                Arena.Players.Player(0).Upgrades.SetLevel((SelectableUpgrades)(Arena.Players.Player(0).Gun.CurrentWeapon), 2);
            }

            if (Arena.Input.Pressed(Microsoft.Xna.Framework.Input.Keys.D3))
            {
                Arena.Players.Player(0).Gun.ChangeLevel(3);
                Arena.Players.Player(0).Upgrades.SetLevel((SelectableUpgrades)(Arena.Players.Player(0).Gun.CurrentWeapon), 3);
            }
            if (Arena.Input.Pressed(Microsoft.Xna.Framework.Input.Keys.F))
            {
                // F, G and L switch the first player to a weapon at level 1.
                Arena.Players.Player(0).Gun.Switch(Weapons.Flamer);
                Arena.Players.Player(0).Gun.ChangeLevel(1);
            }
            if (Arena.Input.Pressed(Microsoft.Xna.Framework.Input.Keys.G))
            {
                Arena.Players.Player(0).Gun.Switch(Weapons.GrenadeLauncher);
                Arena.Players.Player(0).Gun.ChangeLevel(1);

            }
            if (Arena.Input.Pressed(Microsoft.Xna.Framework.Input.Keys.L))
            {
                Arena.Players.Player(0).Gun.Switch(Weapons.Laser);
                Arena.Players.Player(0).Gun.ChangeLevel(1);
            }
            if (Arena.Input.Pressed(Microsoft.Xna.Framework.Input.Keys.Add)
                || Arena.Input.Pressed((int)Arena.Players.PlayerInfo.Container[0].Index, Microsoft.Xna.Framework.Input.Buttons.RightShoulder))
            {
                // Moves to the next wave only when one remains: with 5 total waves, wave 3
                // advances and wave 4 does not.
                if (Arena.EnemyManager.SpawnCoordinator.WaveMaster.CurrentWave + 1 < Arena.EnemyManager.SpawnCoordinator.WaveMaster.TotalWaves)
                {
                    Arena.EnemyManager.SpawnCoordinator.WaveMaster.PrepareForNextWave();
                }
            }
            if (Arena.Input.Pressed(Microsoft.Xna.Framework.Input.Keys.U))
            {
                // U swaps between the player camera and the other camera implementation.
                if (hasPerCamera)
                {
                    Arena.Camera.ChangeImplementation(new PlayerCamera());
                }
                else
                {
                    Arena.Camera.ChangeImplementation(new PerCamera());

                }
                hasPerCamera = !hasPerCamera;
            }
            return state;
        }

        private GameState UpdateQuit()
        {
            // Releases the zone and returns to the title menu.
            manager.UnloadAll();
            Menu.MenuState = MenuState.TitleScreen;
            return GameState.Menu;

        }

        private GameState UpdateExitToHighscore()
        {
            manager.UnloadAll();
            // Marks the high scores for saving and highlighting, opens that menu and saves
            // trophies the same way the pause quit does.
            Highscore.TimeToSave = true;
            Highscore.SetHighlight();
            Menu.MenuState = MenuState.HighScores;
            for (int i = 0; i < Arena.Players.PlayerCount; i++)
            {
                Arena.Players.PlayerInfo.Container[i].SaveTrophies(Arena.Players.PlayerInfo.Container[i].Name + "trophies");
            }
            return GameState.Menu;
        }
    }
}
