/*
 * Configures the graphics device for a 1280×720 back buffer on the HiDef profile and exposes the
 * device and the game's services. Two handlers run while device settings are prepared. One
 * switches to an adapter whose description contains a marker string and logs the outcome. The
 * other makes the back buffer keep its contents.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalbeNo.Graphics
{
    public class Manager : GraphicsDeviceManager
    {
        private Game game;

        public Manager(Game game) :
            base(game)
        {
            this.game = game;

            PreferredBackBufferWidth = 1280;
            PreferredBackBufferHeight = 720;
            GraphicsProfile = GraphicsProfile.HiDef;
            PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>(EnablePerfHUD);
            PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>(PreserveBackBuffer);
        }

        public GraphicsDevice Device
        {
            get { return GraphicsDevice; }
        }

        public IServiceProvider Services
        {
            get { return game.Services; }
        }

        void EnablePerfHUD(object sender, PreparingDeviceSettingsEventArgs e)
        {
            foreach (GraphicsAdapter adapter in GraphicsAdapter.Adapters)
            {
                // Takes the first matching adapter. When none matches, the default adapter stays
                // selected.
                if (adapter.Description.Contains("PerfHUD"))
                {
                    e.GraphicsDeviceInformation.Adapter = adapter;
                    Console.WriteLine("Enabling NVIDIA PerfHUD.");
                    return;
                }
            }
            Console.WriteLine("NVIDIA PerfHUD not found.");
        }

        void PreserveBackBuffer(object sender, PreparingDeviceSettingsEventArgs e)
        {
            // PreserveContents keeps the back buffer's contents instead of letting the device
            // discard them.
            e.GraphicsDeviceInformation.PresentationParameters.RenderTargetUsage = RenderTargetUsage.PreserveContents;
        }
    }
}
