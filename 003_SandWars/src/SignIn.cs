using System;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;

namespace SandWars
{
    /// <summary>
    /// This guy is scheduled to start a sign in screen on the next allowed frame
    /// </summary>
    public class SignIn
    {
        bool showSignIn;

        /// <summary>
        /// Tries to start signin.  If already signed in, it just returns the signed in player.
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public SignedInGamer Begin(PlayerIndex playerIndex)
        {
            // Clearing the flag first cancels a sign-in requested earlier if the player is now
            // signed in.
            showSignIn = false;
            for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
            {
                if (Gamer.SignedInGamers[i] != null)
                    if (Gamer.SignedInGamers[i].PlayerIndex == playerIndex)
                        return Gamer.SignedInGamers[i];
            }

            // The screen is not opened here. Update opens it on a later frame.
            showSignIn = true;
            return null;
        }

        /// <summary>
        /// Shows signin IFF no guide is visible and a signin is requested.
        /// </summary>
        /// <returns></returns>
        public bool Update()
        {
            // While the Guide is visible the request stays pending, and Update keeps returning
            // true.
            if (showSignIn && !Guide.IsVisible)
            {
                try
                {
                    // This opens one sign-in pane, and the sign-in is not limited to online
                    // profiles.
                    Guide.ShowSignIn(1, false);
                    showSignIn = false;
                }
                catch (Exception)
                {
                    // The flag stays set, so the next Update tries again.
                    return true;
                }
            }

            return showSignIn;
        }
    }
}
