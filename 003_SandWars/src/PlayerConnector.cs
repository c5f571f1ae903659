/*
 * Owns up to two players, plus save data and a death flag for each slot. CreatePlayers must run
 * first, because Player(i) only reads the array it fills. Each frame, UpdateInput turns gamepad
 * and keyboard input into steering, aiming and constant fire for every player. UpdatePlayer runs
 * the death sequence once a player's health reaches zero: a one-time effect at the death site, a
 * held position while a timer counts down, then a respawn near the current spot. A player whose
 * lives are used up is marked dead and taken out of AI targeting.
 */
using System;


namespace SandWars
{
    public class PlayerConnector
    {
        private Player[] players = new Player[MaxPlayers];
        public const int MaxPlayers = 2;

        PlayerSaveData[] saveData = new PlayerSaveData[MaxPlayers];
        /// <summary>
        /// A slot is true from the first frame of a death until the respawn, so the explosion, the
        /// lost life and the crash sound happen once per death.
        /// </summary>
        bool[] savedPosition = new bool[MaxPlayers];

        private PlayerActive playerInfo = new PlayerActive();

        public PlayerConnector()
        {
            for (int i = 0; i < MaxPlayers; i++)
            {
                saveData[i] = new PlayerSaveData();
            }
        }

        public void CreatePlayers()
        {
            for (int i = 0; i < Arena.Players.PlayerCount; i++)
            {
                // Index 0 is the primary player.
                bool isPrimary = i == 0;
                Player newPlayer = new Player(Arena.Content, isPrimary);

                newPlayer.Lives = Arena.AssetManager.ObjectiveManager.StartingLives;
                newPlayer.ResetToStart(i, newPlayer.Left);
                players[i] = newPlayer; 
            }
        }

        public void LoadPlayers()
        {
            for (int i = 0; i < Arena.Players.PlayerCount; i++)
            {
                if (!Arena.Players.Player(i).IsDead)
                {
                    // Save data and start positions are picked by side, Left giving slot 0, not by
                    // player index.
                    int num = Player(i).Left ? 0 : 1;
                    // Lives are read before ReInstate and written back after it, so the count
                    // carries over the reinstatement.
                    int lives = this.Player(i).Lives;
                    this.Player(i).ReInstate(new Vault.Vector3(Progress.StartPosition[num].x, Progress.StartPosition[num].y, 0f));
                    this.Player(i).Lives = lives;
                    this.Player(i).SetSavedData(saveData[num]);
                }
            }
        }

        public void UpdatePlayer(int playerIndex, float elapsed)
        {
            // The death sequence runs only while health is at or below zero and the player is not
            // yet flagged dead. Once IsDead is set, nothing here runs again.
            if (Player(playerIndex).Health <= 0 && !Player(playerIndex).IsDead)
            {
                UpdatePlayerDeath(elapsed, playerIndex);
            }
        }

        private void UpdatePlayerDeath(float elapsed, int playerIndex)
        {
            // With 0 lives left, the first death frame drops Lives to -1 in the else branch.
            // Health is still at or below zero on the next frame, so that frame lands here.
            if (Player(playerIndex).Lives < 0)
            {
                Arena.SoundManager.PlaySound(SoundCue.GameOver, true);
                Player(playerIndex).Lives = -1;
                Player(playerIndex).Health = 0;
                Player(playerIndex).IsDead = true;
                AIEntitySelector.RemovePlayer(playerIndex);
            }
            else
            {
                // The respawn comes once this timer reaches 1. After it is reset to 4 below, the
                // next respawn follows about 3 seconds of elapsed time.
                Player(playerIndex).restartTimer -= elapsed;

                if (!savedPosition[playerIndex])
                {
                    Vault.Vector3 position = this.Player(playerIndex).Position();
                    // The explosion is placed at z = 1, not at the player's own z.
                    position.z = 1f;
                    GrenadeExplosion.Explode(position, 1f); //create a small Explosion at death site
                    this.Player(playerIndex).Lives--;
                    savedPosition[playerIndex] = true;
                    Arena.SoundManager.PlaySound(SoundCue.DustFlyCrash, true);
                    //set the position where the player first died.
                    Progress.mDeathPosition[playerIndex] = this.Player(playerIndex).Position();
                }
                // Velocity is zeroed on every waiting frame, so the player cannot drift before the
                // respawn.
                this.Player(playerIndex).Velocity(new Vault.Vector3(0f, 0f, 0f));
                // In two-player games, a dead player is held at the living partner's position,
                // which is also recorded as its death position. If both are dead, it keeps its own
                // position. In single-player games it stays at the position saved on the first
                // death frame.
                if (PlayerCount == 2)
                {
                    if (playerIndex == 0)
                    {
                        if (!this.Player(1).IsDead) // if other player isn't dead
                        {
                            this.Player(playerIndex).Position(this.Player(1).Position()); //position stays same as where the other player is currently
                            //set the most updated position
                            Progress.mDeathPosition[0] = this.Player(1).Position();
                        }
                        else //if other player is also dead
                        {
                            Progress.mDeathPosition[0] = this.Player(0).Position();
                        }
                    }
                    else
                    {
                        if (!this.Player(0).IsDead) // if other player isn't dead
                        {
                            this.Player(playerIndex).Position(this.Player(0).Position()); //position stays same as where the other player is currently
                            //set the most updated position
                            Progress.mDeathPosition[1] = this.Player(0).Position();
                        }
                        else //if other player is also dead
                        {
                            Progress.mDeathPosition[1] = this.Player(1).Position();
                        }
                    }
                }
                else
                {
                    this.Player(playerIndex).Position(Progress.mDeathPosition[playerIndex]);
                }

                if (Player(playerIndex).restartTimer <= 1f)
                {
                    savedPosition[playerIndex] = false;
                    Player(playerIndex).restartTimer = 4f;
                    // The spawn point is searched from the current position, which is the
                    // partner's position in co-op.
                    Player(playerIndex).Spawn(Connector.SearchSpawnPoint(Player(playerIndex).Position()));
                }

            }
        }

        /// <summary>
        /// For each player, the gamepad values are read first, and keyboard input replaces them
        /// only where keys go past the deadzone. The result is Pause if any player's controller is
        /// disconnected, and the other players are still processed.
        /// </summary>
        public WarState UpdateInput()
        {
            WarState result = WarState.War;
            for (int i = 0; i < PlayerCount; i++)
            {
                Vault.Vector2 mouseResult = new Vault.Vector2();
                Vault.Vector2 steerResult = new Vault.Vector2();

                UpdateGamePad(i, ref mouseResult, ref steerResult);
                if (GamepadConnected(i) == WarState.Pause) result = WarState.Pause;
                // The keyboard is read without a player index, so the same keys drive every
                // player.
                UpdateKeyboard(ref mouseResult, ref steerResult); //only overright if entries exist

                Player(i).Steer(steerResult); //movement

                //aiming
                float mouseNorm = mouseResult.Norm();
                // Past the 0.5 deadzone, the aim vector is normalised to a direction angle and the
                // weapon fires every frame. Below it, the previous aim stays and nothing fires.
                if (mouseNorm > .5f /*greater than deadzone */) //aim
                {
                    mouseResult = mouseResult / mouseNorm;
                    float mouseDirection = Vault.Math.Atan2(mouseResult.x, mouseResult.y);
                    Player(i).Aim(mouseDirection);                    
                    Player(i).Fire(1.0f); //constant fire for vehicle
                }

                // IsHit is a one-shot flag cleared here. The current kills move into the total,
                // any carried item is dropped, and the GUI barrier for this slot is reset.
                if (Player(i).IsHit)
                {
                    Player(i).IsHit = false;
                    Player(i).TotalKills += Player(i).Kills;
                    Player(i).Kills = 0;
                    if (Player(i).IsCarrying())
                    {
                        Player(i).DropItem();
                    }
                    Arena.SoundManager.PlaySound(SoundCue.DustFlyHullHit, true);
                    Arena.InGameGui.ResetBarrier(i);
                }
            }

            return result;
        }

        private static void UpdateKeyboard(ref Vault.Vector2 aimResult, ref Vault.Vector2 steerResult)
        {
            // Each component is -1, 0 or 1. A single key gives length 1, a diagonal gives about
            // 1.41, and opposite keys cancel to 0, which falls under the deadzone.
            Vault.Vector2 arrowKeys = new Vault.Vector2(
                   ((Arena.Input.Down(Microsoft.Xna.Framework.Input.Keys.Right) ? 1 : 0) - (Arena.Input.Down(Microsoft.Xna.Framework.Input.Keys.Left) ? 1 : 0)),
                    (float)((Arena.Input.Down(Microsoft.Xna.Framework.Input.Keys.Up) ? 1 : 0) - (Arena.Input.Down(Microsoft.Xna.Framework.Input.Keys.Down) ? 1 : 0))
                    );

            if (arrowKeys.Norm() > .5f)
            {
                aimResult = arrowKeys;
            }

            Vault.Vector2 wasd = new Vault.Vector2(
                   ((Arena.Input.Down(Microsoft.Xna.Framework.Input.Keys.D) ? 1 : 0) - (Arena.Input.Down(Microsoft.Xna.Framework.Input.Keys.A) ? 1 : 0)),
                    (float)((Arena.Input.Down(Microsoft.Xna.Framework.Input.Keys.W) ? 1 : 0) - (Arena.Input.Down(Microsoft.Xna.Framework.Input.Keys.S) ? 1 : 0))
                    );

            float steerResultNorm = wasd.Norm();
            if (steerResultNorm > .5f /*greater than deadzone */) //aim
            {
                // WASD steering is normalised, so diagonal movement has the same length as
                // straight movement. Arrow-key aim is normalised later in UpdateInput.
                steerResult = wasd.Normalize();
            }
        }

        private void UpdateGamePad(int i, ref Vault.Vector2 aim, ref Vault.Vector2 steer)
        {
            // The player slot is mapped through PlayerInfo to the index of the controller that
            // player uses.
            int index = (int)PlayerInfo.Container[i].Index;
            aim = Arena.Input.RightAnalogValue(index);
            steer = Arena.Input.LeftAnalogValue(index);
        }

        private WarState GamepadConnected(int index)
        {
            int playerIndex = (int)PlayerInfo.Container[index].Index;
            if (!Arena.Input.ControllerConnected(playerIndex))
            {
                Arena.FadeAttributes.Fade(false);
                return WarState.Pause;
            }
            return WarState.War;
        }

        public void KillPlayer(int index)
        {
            // The guard keeps a dead player from being restarted again. Health is set to -1, which
            // keeps UpdatePlayer's health test true, while IsDead blocks the death sequence.
            if (!Player(index).IsDead)
            {
                AIEntitySelector.RemovePlayer(index);
                Player(index).Restart();
                Player(index).IsDead = true;
                Player(index).Health = -1;
            }
        }

        public Player Player(int index)
        {
            // There is no bounds check. The index must be 0 or 1, and slots that CreatePlayers did
            // not fill return null.
            return players[index];
        }

        public int PlayerCount
        {
            get { return playerInfo.NumPlayers; }
        }

        public Microsoft.Xna.Framework.PlayerIndex ActivePlayer
        {
            get { return playerInfo.ActivePlayer(); }
        }

        public PlayerActive PlayerInfo
        {
            get { return playerInfo; }
            set { playerInfo = value; }
        }

        public PlayerSaveData[] SaveData
        {
            get { return this.saveData; }
            set { this.saveData = value; }
        }
    }
}
