/*
 * Game state that asks the active player to choose a storage device through the Guide and waits
 * for the answer. Load arms the request. The next Update opens the selector and tries again on the
 * following frame if the call throws. Later Updates poll the async result; when it completes, they
 * store a new Storage in Arena.Storage and go to Intro, or to NoStorageSelected when no device
 * came back. Until then the state returns SelectStorage and Draw clears to black.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace SandWars
{
    public class SelectStorage : IGameState
    {
        private bool showStorageSelector;
        private System.IAsyncResult guideResult;
        private StorageDevice storageDevice;

        public SelectStorage()
        {
        }

        public void Load()
        {
            storageDevice = null;
            guideResult = null;
            showStorageSelector = true;
        }

        public void Unload()
        {
        }

        public GameState Update(float elapsed)
        {
            if (showStorageSelector)
            {
                try
                {
                    PlayerIndex player = Arena.Players.ActivePlayer;
                    guideResult = Guide.BeginShowStorageDeviceSelector(player, null, null);
                    showStorageSelector = false;
                }
                catch (System.Exception)
                {
                    // ignored
                }
            }
            else if (guideResult != null)
            {
                if (guideResult.IsCompleted)
                {
                    storageDevice = Guide.EndShowStorageDeviceSelector(guideResult);
                    // Arena.Storage is replaced even when the device is null.
                    Arena.Storage = new Storage(storageDevice);
                    if (storageDevice != null)
                    {
                        return GameState.Intro;
                    }
                    else
                    {
                        return GameState.NoStorageSelected;
                    }
                }
            }
            return GameState.SelectStorage;
        }

        public void Draw()
        {
            Arena.Renderer.Graphics.Device.Clear(Color.Black);
        }
    }
}
