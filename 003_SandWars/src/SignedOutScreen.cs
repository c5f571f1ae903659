/*
 * Runs when a player signs out. Load tears down particle systems, characters, player info, GUI
 * layers and all sound, then makes a new DustflyView with two players and sends the menu back to
 * its title state. Update holds the screen, cleared to red, for about one second before returning
 * StartGame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

using DalbeNo.Graphics;
using Vault;
using Vault.Render;

namespace SandWars
{
    public class SignedOutScreen : IGameState
    {
        float timer;

        public SignedOutScreen(Game game, Manager graphics)
        {

        }

        public void Load()
        {
            Arena.ParticleSystemManager.KillAllSystems();
            Arena.DustflyView.UnloadCharacters();

            Arena.Players.PlayerInfo.Reset();

            timer = 1.0f;

            if (Arena.LoadThread != null)
                Arena.LoadThread = null; // ends the loader at its next step (Thread.Abort throws on .NET)

            Menu.MenuState = MenuState.TitleScreen;

            Arena.Renderer.Gui.CleanLayers();

            Arena.SoundManager.StopAllSoundsIncludingMusic();

            Arena.DustflyView = new DustflyView();
            Arena.DustflyView.AddPlayer1();
            Arena.DustflyView.AddPlayer2();
        }

        public void Unload()
        {
        }

        public GameState Update(float elapsed)
        {
            timer -= elapsed;

            // The strict less-than means exactly 1.0 second isn't enough. At 60 updates per second
            // of 1/60 each, the switch comes on about the 61st update.
            if (timer < 0.0f)
                return GameState.StartGame;
            else
                return GameState.SignedOut;
        }

        public void Draw()
        {
            Arena.Renderer.Graphics.Device.Clear(Color.Red);
        }
    }
}
