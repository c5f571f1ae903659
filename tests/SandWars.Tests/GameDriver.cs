using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SandWars.Tests
{
    /// <summary>
    /// Runs the real game as Program.Main joins it: one SandWars instance per test process (MonoGame and the
    /// game's static state allow one), stepped frame by frame with RunOneFrame under Xvfb and driven through the
    /// virtual gamepad. Tests that use it bring the game back to where they found it.
    /// </summary>
    public static class GameDriver
    {
        static global::SandWars.SandWars game;
        static readonly FieldInfo current = typeof(global::SandWars.SandWars).GetField("currentState", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>The game, created and initialised on first use; storage goes to a fresh temporary folder.</summary>
        public static global::SandWars.SandWars Game
        {
            get
            {
                if (game == null)
                {
                    Environment.SetEnvironmentVariable("SANDWARS_STORAGE", Path.Combine(Path.GetTempPath(), "sandwars-tests-" + Environment.ProcessId));
                    Directory.SetCurrentDirectory(AppContext.BaseDirectory);
                    game = new global::SandWars.SandWars();
                    VirtualGamePad.Attach();
                    game.RunOneFrame();
                }
                return game;
            }
        }

        // MonoGame's run loop runs the work other threads queue for the UI thread (the war's load thread makes its
        // graphics there) after each frame; RunOneFrame alone does not.
        static readonly MethodInfo runQueued = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);

        public static GameState State { get { return (GameState)current.GetValue(Game); } }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Game.RunOneFrame();
                runQueued.Invoke(null, null);
            }
        }

        /// <summary>Steps until the condition holds; fails after the given seconds of stepping.</summary>
        public static void StepUntil(Func<bool> condition, double seconds = 30, string what = "condition")
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out waiting for " + what + " (state " + State + ")");
                Step();
            }
        }

        /// <summary>Presses and releases a pad button over a few frames, as a player taps it.</summary>
        public static void Tap(Buttons button)
        {
            VirtualGamePad.Press(button);
            Step(2);
            VirtualGamePad.Release(button);
            Step(2);
        }

        /// <summary>From wherever the game is after start-up, through the start states to the title menu.</summary>
        public static void ToTitleMenu()
        {
            StepUntil(() =>
            {
                switch (State)
                {
                    case GameState.StartupScreen: Tap(Buttons.Back); break;
                    case GameState.StartGame: Tap(Buttons.Start); break;
                    case GameState.Intro: Tap(Buttons.B); break;
                }
                return State == GameState.Menu && Menu.MenuState == MenuState.TitleScreen;
            }, 60, "the title menu");
        }
    }
}
