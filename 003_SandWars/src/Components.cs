/*
 * Gives the whole game one global access point, the static Arena class, for its shared systems.
 * Engine-level parts are kept in MainComponents and per-game parts in GameComponents, while Arena
 * wraps their fields in get/set properties. A few values that need no container (the shop, events,
 * frame time, loading thread) are plain static auto-properties. Every member starts unset until
 * game code assigns it, except the few that the containers create when they are built.
 */
using System;
using System.Threading;
using Vault.Scene;
using Vault;
using Microsoft.Xna.Framework.Content;
using DalbeNo.Graphics;
using System.Globalization;
using DalbeNo;
using Microsoft.Xna.Framework.Input;

namespace SandWars
{
    public class MainComponents
    {
        /// <summary>
        /// A plain holder with public fields; Arena's properties read and write these directly.
        /// </summary>
        public Root scene;
        public ContentManager Content;
        public Renderer Renderer;
        public God god;
        public SoundManager soundManager;
    }

    /// <summary>
    /// Camera, Random, PConnnector and storage are created with the container. All other fields
    /// stay null until assigned through Arena.
    /// </summary>
    public class GameComponents
    {
        public EnemyManager enemyManager;
        public Camera GameCamera = new Camera(null);
        public Connector Connector;
        public Heightmap heightmap;
        public CollisionModel collisionModel;
        public Random Random = new Random();
        public AssetManager assetManager;
        public Gui gui;
        public CultureInfo culture;
        public Input input;
        public MenuDraw draw;
        public PlayerConnector PConnnector = new PlayerConnector();
        public AmmoStorage ammoStorage;
        public ParticleSystemManager particleSystemManager;
        public Storage storage = new Storage(null);
    }

    public static class Arena
    {
        public static WarZoneLevel WarZone;
        static GameComponents gComponents;
        static MainComponents mComponents;

        /// <summary>
        /// Builds both containers before any Arena member is used, so the property getters never
        /// dereference a null container. The components inside them are still unset.
        /// </summary>
        static Arena()
        {
            mComponents = new MainComponents();
            gComponents = new GameComponents();
        }

        public static Root Scene
        {
            get { return mComponents.scene; }
            set { mComponents.scene = value; }
        }

        public static TrophyChecker TrophyChecker { get; set; }

        public static Shop Shop { get; set; }

        public static NumberBuilder NumberBuilder { get; set; }

        public static DustflyView DustflyView { get; set; }

        public static FadeAttributes FadeAttributes { get; set; }

        public static PlayerConnector Players
        {
            get { return gComponents.PConnnector; }
            set { gComponents.PConnnector = value; }
        }

        public static AmmoStorage AmmoStorage
        {
            get { return gComponents.ammoStorage; }
            set { gComponents.ammoStorage = value; }
        }

        public static Input Input
        {
            get { return gComponents.input; }
            set { gComponents.input = value; }
        }

        public static MenuDraw Draw
        {
            get { return gComponents.draw; }
            set { gComponents.draw = value; }
        }

        public static CultureInfo Culture
        {
            get { return gComponents.culture; }
            set { gComponents.culture = value; }
        }

        public static ContentManager Content
        {
            get { return mComponents.Content; }
            set { mComponents.Content = value; }
        }

        public static Renderer Renderer
        {
            get { return mComponents.Renderer; }
            set { mComponents.Renderer = value; }
        }

        public static Gui InGameGui
        {
            get { return gComponents.gui; }
            set { gComponents.gui = value; }
        }

        public static God God
        {
            get { return mComponents.god; }
            set { mComponents.god = value; }
        }

        public static SoundManager SoundManager
        {
            get { return mComponents.soundManager; }
            set { mComponents.soundManager = value; }
        }

        public static Camera Camera
        {
            get { return gComponents.GameCamera; }
            set { gComponents.GameCamera = value; }
        }

        public static Events Event { get; set; }

        public static Connector Connect
        {
            get { return gComponents.Connector; }
            set { gComponents.Connector = value; }
        }

        public static EnemyManager EnemyManager
        {
            get { return gComponents.enemyManager; }
            set { gComponents.enemyManager = value; }
        }

        public static Heightmap Heightmap
        {
            get { return gComponents.heightmap; }
            set { gComponents.heightmap = value; }
        }

        public static CollisionModel CModel
        {
            get { return gComponents.collisionModel; }
            set { gComponents.collisionModel = value; }
        }

        /// <summary>
        /// Read-only, so the whole game shares the single Random made when GameComponents was
        /// built.
        /// </summary>
        public static Random Random
        {
            get { return gComponents.Random; }
        }

        /// <summary>
        /// Frame time in seconds, set from outside. Screens such as CharacterScreen read it in draw
        /// code to advance fades and pulses without being passed elapsed time.
        /// </summary>
        public static float Elapsed { get; set; }

        public static AssetManager AssetManager
        {
            get { return gComponents.assetManager; }
            set { gComponents.assetManager = value; }
        }

        public static ParticleSystemManager ParticleSystemManager
        {
            get { return gComponents.particleSystemManager; }
            set { gComponents.particleSystemManager = value; }
        }

        public static Storage Storage
        {
            get { return gComponents.storage; }
            set { gComponents.storage = value; }
        }

        public static Thread LoadThread { get; set; }

    }
}
