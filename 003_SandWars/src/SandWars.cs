/*
 * Runs the game as a screen state machine on the XNA Game loop. LoadContent builds shared services
 * on Arena, fills a screen array indexed by GameState and loads the first screen. Each Update
 * applies any pending screen change, then lets the current screen return the next state. Draw
 * skips the frame on which a change is pending, and a sign-out overrides whatever state the screen
 * returned.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Vault.Scene;

namespace SandWars
{
    public class SandWars : Microsoft.Xna.Framework.Game
    {
        

        DalbeNo.Graphics.Manager graphics;
        /// <summary>
        /// previousState lags currentState by one Update, which is how a change is detected and the
        /// old screen unloaded.
        /// </summary>
        GameState currentState, previousState;

        /// <summary>
        /// Indexed by (int)GameState, so entry order must match the enum's values; null entries are
        /// skipped by Update and Draw.
        /// </summary>
        IGameState[] states;

        public SandWars()
        {
            Window.Title = "Dust Devils";

            graphics = new DalbeNo.Graphics.Manager(this);
            graphics.SynchronizeWithVerticalRetrace = true;

            Components.Add(new GamerServicesComponent(this));

            IsFixedTimeStep = false;
            TargetElapsedTime = TimeSpan.FromMilliseconds(1000.0 / 60.0);
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // Order matters: ParticleSystemManager must exist before ResetScene connects it to the
            // scene, and Content before TrophyChecker and MenuDraw receive it.
            Arena.Renderer = new DalbeNo.Graphics.Renderer(graphics);
            Arena.Content = new ContentManager(base.Services, "Content");
            Arena.NumberBuilder = new NumberBuilder();
            Arena.SoundManager = new SoundManager();
            Arena.SoundManager.LoadContent();
            Arena.TrophyChecker = new TrophyChecker(Arena.Content);
            Arena.Draw = new MenuDraw(Arena.Content);
            Arena.AssetManager = new AssetManager();
            Arena.ParticleSystemManager = new ParticleSystemManager();
            Arena.ParticleSystemManager.InitializeParticleSystems();

            base.Services.AddService(typeof(DalbeNo.Graphics.Renderer), Arena.Renderer);
                                                        
            ResetScene();//can put messages in before someone has logged in

            Arena.FadeAttributes=new FadeAttributes();
            Arena.AmmoStorage = new AmmoStorage();

            Arena.DustflyView=new DustflyView();
            Arena.DustflyView.AddPlayer1();
            Arena.DustflyView.AddPlayer2();

            states = new IGameState[] 
            {
                new StartupScreen(),
                new StartGame(),
                new Intro(),
                new SelectStorage(),
                new NoStorageSelected(),
                new Menu(this),
                new War(this, graphics) ,
                new SignedOutScreen(this,graphics),
                null,
            };

            // The first screen is loaded directly here, because Update only calls Load on a
            // change.
            currentState = GameState.StartupScreen;
            previousState = currentState;
            Arena.Input = new Input();
            states[(int)currentState].Load();
        }
        
        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Caps a step at 1/30 s: a 0.1 s stall is passed on as about 0.033 s.
            elapsed = Math.Min(elapsed, 1.0f / 30.0f);
            Arena.Elapsed = elapsed;
            Arena.SoundManager.Update();
            Arena.Renderer.Update(elapsed);
            Arena.Input.Update(elapsed);

            // A change returned last frame is applied now: rebuild the scene and unload the old
            // screen if its slot is non-null, then load the new one.
            if (currentState != previousState)
            {
                if (states[(int)previousState] != null)
                {
                    ResetScene();
                    states[(int)previousState].Unload();
                }
                if (states[(int)currentState] != null)
                {
                    states[(int)currentState].Load();
                }
            }
            previousState = currentState;

            if (states[(int)currentState] != null)
            {
                // A different returned state takes effect on the next Update; Draw skips drawing
                // until then.
                currentState = states[(int)currentState].Update(elapsed);
            }

            if (currentState == GameState.End)
            {
                // Exit is requested, but the rest of this Update still runs.
                Exit();
            }

            Arena.TrophyChecker.TrophyShow.Update(elapsed);


            // Checked after the screen's Update, so it overrides the state the screen returned.
            if (Arena.Players.PlayerInfo.SignedOut)
            {
                //user has signed while playing the game.
                currentState = GameState.SignedOut;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {            
            // True only when this frame's Update changed state; nothing is drawn, and the screen
            // is cleared to black only when leaving SelectStorage.
            if (currentState != previousState)
            {
                if (previousState == GameState.SelectStorage)
                {
                    Arena.Renderer.Graphics.Device.Clear(Microsoft.Xna.Framework.Color.Black);
                }
                return;
            }
            else
            {
                if (states[(int)currentState] != null) states[(int)currentState].Draw();
            }

            Arena.TrophyChecker.TrophyShow.Draw();

            base.Draw(gameTime);
        }
        /// <summary>
        /// Replaces the scene root and God, reattaches particle systems to the new root and
        /// registers responses on the new God.
        /// </summary>
        private void ResetScene()
        {
            Arena.Scene = new Root("Root");
            Arena.God = new God();
            Arena.ParticleSystemManager.ConnectToSceneGraph();
            LoadResponses();

        }

        /// <summary>
        /// Registers a handler for each listed pair of entity types; ResetScene calls this after
        /// creating God, so each new God gets the same nine pairs.
        /// </summary>
        private void LoadResponses()
        {
            if (Arena.God != null)
            {
                Arena.God.Register(EntityType.World, EntityType.Player, Response.WorldPlayer);
                Arena.God.Register(EntityType.World, EntityType.Enemy, Response.WorldEnemy);
                Arena.God.Register(EntityType.World, EntityType.Bullet, Response.WorldBullet);
                Arena.God.Register(EntityType.Item, EntityType.Player, Response.ItemPlayer);
                Arena.God.Register(EntityType.Enemy, EntityType.Player, Response.EnemyPlayer);
                Arena.God.Register(EntityType.Bullet, EntityType.Enemy, Response.BulletEnemy);
                Arena.God.Register(EntityType.Bullet, EntityType.Player, Response.BulletPlayer);
                Arena.God.Register(EntityType.Player, EntityType.Player, Response.PlayerPlayer);
                Arena.God.Register(EntityType.Item, EntityType.Enemy, Response.ItemEnemy);
            }
            else
                Console.Write("No god has been created", null);

        }
    }
}
