using System;

namespace SandWars
{
    /// <summary>
    /// Level settings.
    /// </summary>
    public static class Level
    {
        /// <summary>
        /// public property for level states.
        /// </summary>
        public static bool ShopLevel = false;
        /// <summary>
        /// LevelHasChanged starts true so the first Load reads the heightmap. Unload sets it back
        /// to true.
        /// </summary>
        public static bool WarIsOn = false;
        public static bool LevelHasChanged = true;
    }

    /// <summary>
    /// When a level needs to be loaded this class comes in handy.
    /// </summary>
    public class LevelInherit
    {
        private float fps;
        private float frames;
        private float seconds;

        LevelInfo levelInfo = new LevelInfo();

        Vault.Scene.Camera camera;
        Progress progress;

        CollisionModelDebug collisionModelDebug;




        /// <summary>
        /// Only subclasses create level instances.
        /// </summary>
        protected LevelInherit()
        {

        }
        /// <summary>
        /// Updates the fps
        /// </summary>
        /// <param name="elapsed"></param>
        protected void UpdateFps(float elapsed)
        {
            frames++;
            seconds += elapsed;
            // Averages over just over one second. For example, 61 frames in 1.01 s gives about
            // 60.4 fps.
            if (seconds > 1f)
            {
                fps = frames / seconds;
                seconds = 0;
                frames = 0;
            }
        }
        /// <summary>
        /// Updates the input.
        /// </summary>
        /// <returns></returns>
        protected WarState UpdateInput()
        {
            return Arena.Players.UpdateInput();
        }
        /// <summary>
        /// Updates the camera depending on which states we are in.
        /// </summary>
        /// <param name="elapsed"></param>
        public void UpdateCamera(float elapsed)
        {
            Arena.Camera.Update(elapsed);
            // The scene camera copies view and projection after Arena.Camera updates. It stays
            // null until Load has run LoadCamera.
            camera.view = Arena.Camera.View;
            camera.projection = Arena.Camera.Projection;
        }
        /// <summary>
        /// Checks almost all the time if the gamepad of keyboard pauses.
        /// </summary>
        /// <returns></returns>
        protected bool CheckPause()
        {
            // Check if we are going to pause?
            for (int i = 0; i < Arena.Players.PlayerCount; i++)
            {
                // Start is checked only for the first PlayerCount players. The P key pauses for
                // everyone.
                if (Arena.Input.Pressed((int)Arena.Players.PlayerInfo.Index(i), 
                    Microsoft.Xna.Framework.Input.Buttons.Start))
                {
                    return true;
                }
            }
            if (Arena.Input.Pressed(Microsoft.Xna.Framework.Input.Keys.P))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Load function.
        /// </summary>
        /// <param name="mission"></param>
        /// <param name="mode"></param>
        protected void Load(MissionTester.Mission mission, GameModeType mode)
        {
            // LoadLevel runs before the other steps and sets Arena.Heightmap, Arena.CModel and
            // Arena.Connect. Enemy and item data are added last.
            AIEntitySelector.FlushEntities();

            // Load the level.
            LoadLevel(mission);

            // Load events.
            Arena.Event = new Events(mission);

            // Load the progress fx.
            progress = new Progress(mission);

            // Load the players and add them to the scene.
            Arena.Players.LoadPlayers();

            // Load the camera and add it to the scene.
            LoadCamera();

            // Load the lights and add them to the scene.
            LoadLights();

            // The mission must be a MissionBase. Any other type throws InvalidCastException here
            // and in LoadLevel.
            Arena.EnemyManager.AddMissionData(((MissionTester.MissionBase)mission).mEnemyData);
            Arena.AssetManager.AddData(((MissionTester.MissionBase)mission).mItemData, mode);
        }

        /// <summary>
        /// Load the camera.
        /// </summary>
        private void LoadCamera()
        {
            camera = new Vault.Scene.Camera("Camera");
            Arena.Camera.ChangeImplementation(new PlayerCamera());
        }
        /// <summary>
        /// load the light.
        /// </summary>
        private static void LoadLights()
        {
            Vault.Scene.Group lightGroup = new Vault.Scene.Group("LightGroup");
            lightGroup.Local.Rotate(2.6915927f, 0.707f, 0.707f, 0.0f);
            lightGroup.Local.Translate(0.0f, 0.0f, 10.0f);
            DalbeNo.Graphics.Light pl = new DalbeNo.Graphics.DirectionalLight("DirectionalLight");
            pl.CastShadows = false;
            lightGroup.Add(pl);
            ((Vault.Scene.Group)Arena.Scene).Add(lightGroup);
        }
        /// <summary>
        /// Load the level.
        /// </summary>
        /// <param name="mission"></param>
        private void LoadLevel(MissionTester.Mission mission)
        {
            //Add the map model to the scene
            Vault.Scene.Node mapModel =
                Arena.Content.Load<Vault.Scene.Node>(((MissionTester.MissionBase)mission).mMissionSpec.Map);
            ((Vault.Scene.Group)Arena.Scene).Add(mapModel);

            //Load heightmap.
            MissionTester.MissionSpecifics.DepthMapData depthMapData = 
                ((MissionTester.MissionBase)mission).mMissionSpec.DepthMap;
            // The heightmap is reloaded only after Unload has flagged a change. Otherwise the
            // existing one is kept, while the map, collision model and grid are rebuilt on every
            // Load.
            if (Level.LevelHasChanged == true)
            {
                Arena.Heightmap = Arena.Content.Load<DalbeNo.Heightmap>(depthMapData.name);
                Arena.Heightmap.Initialize(depthMapData.size, depthMapData.size, depthMapData.nearClip,
                    depthMapData.farClip, depthMapData.offset.x, depthMapData.offset.y);
                // The level has been initially loaded no more reloading please
                Level.LevelHasChanged = false;
            }

            // Set the collisionmodel.
            Arena.CModel = Arena.Content.Load<DalbeNo.CollisionModel>(((MissionTester.MissionBase)mission).mMissionSpec.CMMap);
            // This reads Arena.Heightmap.Texture, so a heightmap must already have been loaded at
            // least once.
            collisionModelDebug = new CollisionModelDebug(Arena.Renderer, Arena.Heightmap.Texture,
                depthMapData.size, depthMapData.size, depthMapData.offset.x, depthMapData.offset.y);
            ((Vault.Scene.Group)Arena.Scene).Add(collisionModelDebug);


            // store the level info.
            levelInfo.Width = (int)(depthMapData.size / 2f) - 25;
            // Both values come from the same size. For size 512 each is 231, which gives a grid
            // origin of (-186, -266), a second vector of (231, 176), and 30 by 30 cells.
            levelInfo.Height = (int)(depthMapData.size / 2f) - 25;


            // Set the grid, initial position, width, height, cellWidth, cellHeight
            Grid<Entity> grid = new Grid<Entity>(
                new Vault.Vector2(-(levelInfo.Width - 45), -(levelInfo.Height + 35)),
                new Vault.Vector2(levelInfo.Width, levelInfo.Height - 55),
                30,
                30);

            Arena.Connect = new Connector();
            Arena.Connect.ConnectToGrid(grid);
            Arena.Connect.InsertLines(Arena.CModel.meshes);

            // Built after the collision lines are inserted, so it sees the obstacles.
            Arena.Connect.PathFinding.BuildPathFinding();
        }

        /// <summary>
        /// Unload the level.
        /// </summary>
        public static void Unload()
        {
            // Remove old wave and objective from scene.
            Arena.WarZone.Sequence.Unload();
            Arena.AssetManager.Unload();
            Arena.EnemyManager.Unload();
            Arena.God.Reset();

            // Clean out any mission item left from previous mission (if failed that is)
            Arena.Event.AllEvents().Clear();

            // Forces the next Load to reload and reinitialize the heightmap.
            Level.LevelHasChanged = true;
        }

        /// <summary>
        /// Draws the level.
        /// </summary>
        public virtual void Draw()
        {
            ((Vault.Scene.Node)Arena.Scene).Update(Vault.Transform.Identity);

            // The scene is updated from an identity root first so that rendering uses this frame's
            // transforms.
            Arena.Renderer.Render(camera, Arena.Scene);

            // disable the alpha test before drawing the in-game gui.
            Arena.InGameGui.Draw(fps);
        }
    }
}
