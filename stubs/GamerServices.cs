// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices (the Xbox LIVE guide and gamer profiles), which MonoGame
// does not have. Only the members the game calls: sign-in gives the pressing PlayerIndex its own local profile (gamertag:
// the user name for PlayerIndex.One, the user name and the pad's number for the others), message boxes and the storage
// selector complete at once, the game is unpaid (IsTrialMode) and the marketplace buys nothing. Test hooks:
// Guide.SimulateTrialMode (set false = bought), SignedInGamer.SignOut(PlayerIndex), Guide.SimulateNoStorageDevice (the
// player cancels the storage selector), Guide.SimulateMessageBoxButton (the button picked).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public enum MessageBoxIcon { None, Error, Warning, Alert }

    public abstract class Gamer
    {
        public string Gamertag { get; protected set; }

        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
            Gamertag = playerIndex == PlayerIndex.One ? Environment.UserName : Environment.UserName + ((int)playerIndex + 1);
        }

        public PlayerIndex PlayerIndex { get; private set; }

        /// <summary>A local profile, never signed in to LIVE.</summary>
        public bool IsSignedInToLive { get { return false; } }

        public static event EventHandler<SignedOutEventArgs> SignedOut;

        /// <summary>Test hook: signs the gamer at playerIndex out and raises SignedOut.</summary>
        public static void SignOut(PlayerIndex playerIndex)
        {
            SignedInGamer gamer = SignedInGamers.Find(playerIndex);
            if (gamer == null)
                return;
            SignedInGamers.Items.Remove(gamer);
            if (SignedOut != null)
                SignedOut(null, new SignedOutEventArgs(gamer));
        }
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection() : base(new List<SignedInGamer>()) { }

        internal new IList<SignedInGamer> Items { get { return base.Items; } }

        internal SignedInGamer Find(PlayerIndex index)
        {
            foreach (SignedInGamer gamer in this)
                if (gamer.PlayerIndex == index)
                    return gamer;
            return null;
        }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer) { Gamer = gamer; }

        public SignedInGamer Gamer { get; private set; }
    }

    public static class Guide
    {
        /// <summary>Test hook: true (the default) plays the unpaid trial; a test sets it false to play the bought game.</summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        /// <summary>Test hook: true makes the storage selector complete with no device, as when the player cancels it.</summary>
        public static bool SimulateNoStorageDevice { get; set; }

        /// <summary>Test hook: the button the player picks in a message box; null (the default) picks its focus button.</summary>
        public static int? SimulateMessageBoxButton { get; set; }

        /// <summary>The guide never stays on screen: everything it shows completes at once.</summary>
        public static bool IsVisible { get { return false; } }

        /// <summary>Signs in a local gamer for the first pad holding Start or A (the press that asked for sign-in), else One.</summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            PlayerIndex index = PlayerIndex.One;
            for (PlayerIndex i = PlayerIndex.Four; i >= PlayerIndex.One; i--)
            {
                GamePadState pad = GamePad.GetState(i);
                if (pad.IsButtonDown(Buttons.Start) || pad.IsButtonDown(Buttons.A))
                    index = i;
            }
            if (Gamer.SignedInGamers.Find(index) == null)
                Gamer.SignedInGamers.Items.Add(new SignedInGamer(index));
        }

        /// <summary>Buys nothing.</summary>
        public static void ShowMarketplace(PlayerIndex player) { }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton,
            MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            return new Done(SimulateMessageBoxButton ?? focusButton, callback, state);
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((Done)result).Result;
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return new Done(SimulateNoStorageDevice ? null : new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((Done)result).Result;
        }

        /// <summary>A guide operation that completed when it began.</summary>
        class Done : IAsyncResult
        {
            public readonly object Result;

            public Done(object result, AsyncCallback callback, object state)
            {
                Result = result;
                AsyncState = state;
                if (callback != null)
                    callback(this);
            }

            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
