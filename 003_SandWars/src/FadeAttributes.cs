/*
 * Holds the fade flags and the state to fall back to, which screen code reads when switching.
 * Single-argument Fade and FadeOut both reset the previous state to CharacterScreen. FadeOut also
 * turns off the in-out fade.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SandWars
{
    public class FadeAttributes
    {
        public bool ShouldFadeInOut{ get; private set; }
        public bool ShouldFadeOut{ get; private set; }
        public WarState PreviousDrawState{ get; private set; }

        public void Fade(bool fade)
        {
            ShouldFadeInOut = fade;
            PreviousDrawState = WarState.CharacterScreen;
        }

        public void Fade(bool fade, WarState previousDraw)
        {
            ShouldFadeInOut = fade;
            PreviousDrawState = previousDraw;
        }

        public void FadeOut()
        {
            ShouldFadeInOut = false;
            PreviousDrawState = WarState.CharacterScreen;
            // These methods only ever set ShouldFadeOut to true; Fade leaves it as it is.
            ShouldFadeOut = true;
        }
    }
}
