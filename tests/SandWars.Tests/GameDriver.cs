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

        /// <summary>
        /// The game, created and initialised on first use; storage goes to a fresh temporary folder. A second pad is
        /// attached for the co-op test (stepped with RunOneFrame, MonoGame only takes in pads attached before the first
        /// frame); it stays idle otherwise.
        /// </summary>
        public static global::SandWars.SandWars Game
        {
            get
            {
                if (game == null)
                {
                    // One folder per process id, set before the game is created, so separate runs
                    // never share saves.
                    Environment.SetEnvironmentVariable("SANDWARS_STORAGE", Path.Combine(Path.GetTempPath(), "sandwars-tests-" + Environment.ProcessId));
                    // Relative paths then resolve against the test output folder.
                    Directory.SetCurrentDirectory(AppContext.BaseDirectory);
                    game = new global::SandWars.SandWars();
                    // Pads are attached before the first frame, as MonoGame only takes those in.
                    VirtualGamePad.Attach(2);
                    // The first frame runs the game's initialisation.
                    game.RunOneFrame();
                }
                return game;
            }
        }

        /// <summary>
        /// currentState is private, so it is read by reflection.
        /// </summary>
        public static GameState State { get { return (GameState)current.GetValue(Game); } }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Game.RunOneFrame();
                // Run after every frame, or a zone's loading thread waits on GPU work that never
                // runs.
                RunUiThreadWork();
            }
        }

        /// <summary>
        /// Threading is internal to MonoGame; if the type is missing this initialiser throws.
        /// </summary>
        static readonly MethodInfo threadingRun = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>
        /// Runs the GPU work other threads queue for the UI thread, as MonoGame's run loop does after each frame
        /// (RunOneFrame doesn't): War.AsyncLoad's loading thread creates its buffers and textures so. While that
        /// thread lives, keeps running it for a while so a zone loads in few frames.
        /// </summary>
        static void RunUiThreadWork()
        {
            // Up to 50 ms per frame while the load thread lives; otherwise the do loop runs once.
            var end = DateTime.UtcNow.AddMilliseconds(50);
            do
            {
                threadingRun.Invoke(null, null);
                System.Threading.Thread.Yield();
            } while (global::SandWars.Arena.LoadThread != null && DateTime.UtcNow < end);
        }

        /// <summary>Steps until the condition holds; fails after the given seconds of stepping.</summary>
        public static void StepUntil(Func<bool> condition, double seconds = 30, string what = "condition")
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                // The deadline is wall-clock time, not frames; a condition true at once takes no
                // step.
                Assert.True(DateTime.UtcNow < end, "timed out waiting for " + what + " (state " + State + ")");
                Step();
            }
        }

        /// <summary>The scene's moving entities (the flies, enemies and shots), as God updates them.</summary>
        public static System.Collections.Generic.IEnumerable<Entity> Dynamic()
        {
            // The dynamic entities form a linked list, walked node by node.
            for (var e = Arena.Connect.DynamicEntities; e != null; e = e.Next)
                yield return e.Data;
        }

        /// <summary>Presses and releases a pad button over a few frames, as a player taps it.</summary>
        public static void Tap(Buttons button, PlayerIndex pad = PlayerIndex.One)
        {
            VirtualGamePad.Press(button, pad);
            // Two frames held and two released, so the game sees a press and then a release, and
            // the next tap reads as a new press.
            Step(2);
            VirtualGamePad.Release(button, pad);
            Step(2);
        }

        static readonly FieldInfo states = typeof(global::SandWars.SandWars).GetField("states", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly FieldInfo warUpdateState = typeof(War).GetField("updateState", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly FieldInfo introFinished = typeof(WarZoneLevel).GetField("introFinished", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// The states array is indexed by GameState.
        /// </summary>
        public static War War { get { return (War)((IGameState[])states.GetValue(Game))[(int)GameState.WarZone]; } }

        /// <summary>The war's own state (CharacterScreen, War, Pause, Fade, ...).</summary>
        public static WarState WarState { get { return (WarState)warUpdateState.GetValue(War); } }

        /// <summary>True once the zone's intro has played and the players steer.</summary>
        public static bool InPlay { get { return State == GameState.WarZone && WarState == WarState.War && (bool)introFinished.GetValue(Arena.WarZone); } }

        /// <summary>
        /// Taps the button until the condition holds (allowing for a loaded machine), only once a fade has ended:
        /// a fade begun while the last one still fades in never switches the war's state.
        /// </summary>
        public static void Press(Buttons button, Func<bool> until, string what, double seconds = 300, PlayerIndex pad = PlayerIndex.One)
        {
            // No tap while fading; the condition is checked before each tap, so none is made if it
            // already holds.
            StepUntil(() => { if (!Arena.Renderer.Fade.Fading) Tap(button, pad); return until(); }, seconds, what);
        }

        /// <summary>From wherever the game is, to the title menu, then into the war (StartWar).</summary>
        public static void ToWar()
        {
            ToTitleMenu();
            StartWar();
        }

        /// <summary>From the title menu or the campaign lobby, as player one: Campaign, Start Game, the briefing loads, A continues, the zone's intro plays.</summary>
        public static void StartWar()
        {
            // A taps through Campaign, Start Game and the briefing until the war state is War.
            Press(Buttons.A, () => State == GameState.WarZone && WarState == WarState.War, "the war");
            StepUntil(() => InPlay, 300, "the zone's intro to end");
        }

        /// <summary>From the war in play: pause, Y quits to the title menu.</summary>
        public static void QuitWar()
        {
            Press(Buttons.Start, () => WarState == WarState.Pause, "the pause dialog");
            Press(Buttons.Y, () => State == GameState.Menu && Menu.MenuState == MenuState.TitleScreen, "the title menu");
        }

        /// <summary>
        /// From wherever the game is after start-up, through the start states to the title menu, its fade ended (the menu
        /// left mid-fade, as by a sign-out, never takes input again).
        /// </summary>
        public static void ToTitleMenu()
        {
            StepUntil(() =>
            {
                switch (State)
                {
                    case GameState.StartupScreen: Tap(Buttons.Back); break;
                    case GameState.StartGame: Tap(Buttons.Start); break;
                    case GameState.Intro: Tap(Buttons.B); break;
                    // A test that failed in the war or a screen leaves the game there: quit as a player would.
                    case GameState.WarZone: Tap(WarState == WarState.Pause || WarState == WarState.GameEnding ? Buttons.Y : WarState == WarState.Failed ? Buttons.B : WarState == WarState.CharacterScreen ? Buttons.A : Buttons.Start); break;
                    // B backs out of any menu screen to the title screen.
                    case GameState.Menu: if (Menu.MenuState != MenuState.TitleScreen) Tap(Buttons.B); break;
                }
                // The title menu counts only once its fade has ended.
                return State == GameState.Menu && Menu.MenuState == MenuState.TitleScreen && !Arena.Renderer.Fade.Fading;
            }, 120, "the title menu");
        }
    }
}
