/*
 * Game state shown when no storage device was chosen: it opens a Guide message box asking whether
 * to continue without saving, polls it each frame, and stays in NoStorageSelected until an answer
 * arrives.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SandWars
{
    public class NoStorageSelected : IGameState
    {
        private IAsyncResult guideResult;

        public void Load() 
        {
            guideResult = null;
        }

        public void Unload() { }

        public GameState Update(float elapsed)
        {
            if (guideResult == null)
            {
                try
                {
                    // If opening the box throws, guideResult stays null and the next Update tries
                    // again.
                    guideResult = Guide.BeginShowMessageBox("No storage device selected",
                        "No storage device selected, game data will not be saved. Are you sure you want to continue?",
                                                    new string[] { "Yes", "No" }, 0, MessageBoxIcon.Alert, null, null);
                }
                catch (Exception)
                {
                    
                }
            }
            else if (guideResult.IsCompleted)
            {
                int? result = Guide.EndShowMessageBox(guideResult);
                // Button 1 (No) or a dismissed box returns to storage selection and clears the
                // result, so the box opens again on return; button 0 (Yes) goes on to the intro.
                if (result == null || result == 1)
                {
                    guideResult = null;
                    return GameState.SelectStorage;
                }
                else
                {
                    return GameState.Intro;
                }
            }

            return GameState.NoStorageSelected;
        }

        public void Draw()
        {
            Arena.Renderer.Graphics.Device.Clear(Color.Black);
        }
    }
}
