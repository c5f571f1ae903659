/*
 * Runs the menu game state by switching between seven screens with a fade. Update runs the current
 * screen unless a fade is pending. When that screen changes the static MenuState, a fade toward
 * the new state is queued and updates pause. Draw keeps showing the old screen until the fade
 * renderer reports completion. It then unloads the old screen, loads the queued one and keeps
 * rendering the fade until it stops.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace SandWars
{
    class Menu : IGameState
    {
        /// <summary>
        /// Records the screen a fade leads to. ChangeState also marks the fade as in progress, and
        /// Draw clears IsFading once the swap is done.
        /// </summary>
        public class FadeAttributes
        {
            public void ChangeState(MenuState savedState)
            {
                SavedState = savedState;
                FadeOut = true;
                IsFading = true;
            }
            public MenuState SavedState { get; private set; }
            public bool FadeOut { get; private set; }
            public bool IsFading { get; set; }
        }
        private bool stillFading = false;
        public static MenuState MenuState;
        MenuState previous;
        ContentManager mContent;
        MenuDraw mMenuDraw;
        MenuPiece[] mMenuParts;
        FadeAttributes fadeAttributes = new FadeAttributes();
        public Menu(SandWars game)
        {
            mContent = new ContentManager(game.Services, "Content");
            mMenuDraw = new MenuDraw(mContent);
        }

        public void Load()
        {
            // Indexed by MenuState values. Only the screen for the current MenuState is loaded
            // here; the others load when a fade reaches them.
            mMenuParts = new MenuPiece[7];
            mMenuParts[(int)MenuState.TitleScreen] = new TitleScreen(mMenuDraw, Arena.Renderer.Graphics.Device.Viewport);
            mMenuParts[(int)MenuState.Campaign] = new Survival(mMenuDraw, Arena.Renderer.Graphics.Device.Viewport);
            mMenuParts[(int)MenuState.Trophies] = new Trophies(mMenuDraw, Arena.Renderer.Graphics.Device.Viewport);
            mMenuParts[(int)MenuState.Options] = new Options(mMenuDraw, Arena.Renderer.Graphics.Device.Viewport);
            mMenuParts[(int)MenuState.HighScores] = new Highscore(mMenuDraw, Arena.Renderer.Graphics.Device.Viewport);
            mMenuParts[(int)MenuState.Exit] = new Exit(mMenuDraw, Arena.Renderer.Graphics.Device.Viewport);
            mMenuParts[(int)MenuState.BuyGame] = new BuyScreen(mMenuDraw, Arena.Renderer.Graphics.Device.Viewport);
            // The music starts only if its cue is not already playing, so calling Load during menu
            // music does not start it again.
            if(!Arena.SoundManager.soundCues[(int)SoundCue.MenuMusic].IsPlaying)
            Arena.SoundManager.PlaySound(SoundCue.MenuMusic, true);
            mMenuParts[(int)MenuState].Load();
            Arena.Renderer.Fade.SetFadeOut();
        }

        public void Unload()
        {
            Arena.SoundManager.StopSound(SoundCue.MenuMusic);
            MenuState = MenuState.TitleScreen;
        }

        public GameState Update(float elapsed)
        {
            // While a fade is pending, no screen is updated and the menu stays the active game
            // state.
            if(!fadeAttributes.IsFading)
            {
            // previous is taken before the screen's update, so a change to MenuState made during
            // that update can be detected. previous then still names the old screen, which Draw
            // keeps drawing.
            previous = MenuState;
            GameState state = mMenuParts[(int)MenuState].Update(elapsed);
            if(previous != MenuState)
            {
                CheckRecentFade(MenuState);
            }
            return state;
            }
            return GameState.Menu;
        }
       /// <summary>
       /// Cancels any trailing fade render and starts the fade renderer. ChangeState then records
       /// the target and sets IsFading back to true.
       /// </summary>
       private void CheckRecentFade(MenuState state)
       {
           stillFading = false;
           fadeAttributes.IsFading = false;
           Arena.Renderer.Fade.SetFade();
           fadeAttributes.ChangeState(state);
       }
        public void Draw()
        {
            Arena.Renderer.Graphics.Device.Clear(Color.Black);
            mMenuParts[(int)previous].Draw();
            // When Render returns true during a fade, the swap happens once: the old screen
            // unloads, the queued one loads and becomes previous, and stillFading keeps the fade
            // rendering afterwards.
            if (Arena.Renderer.Fade.Fading && Arena.Renderer.Fade.Render(Arena.Elapsed))
            {
                fadeAttributes.IsFading = false;
                mMenuParts[(int)previous].Unload();
                mMenuParts[(int)fadeAttributes.SavedState].Load();
                previous = fadeAttributes.SavedState;
                stillFading = true;
            }
            // Keeps rendering the fade after the swap until the renderer stops reporting Fading.
            if (stillFading)
            {
                Arena.Renderer.Fade.Render(Arena.Elapsed);
                if(!Arena.Renderer.Fade.Fading)
                {
                    stillFading = false;
                }
            }
        }
    }
}
