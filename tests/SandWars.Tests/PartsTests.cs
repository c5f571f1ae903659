/*
 * Builds each game component directly and checks it alone, using the running game only for its
 * graphics device, content and services. Storage round-trips bytes with and without a device, and
 * sign-in follows a simulated gamer signing in and out. The GUI and the renderer draw, and their
 * pixels are read back to check colours. Sound, menu textures and number textures load, zone 1's
 * mission data is read the way the level reads it, and every listed model loads as an FbxGroup.
 * Tests that change the device's render target or blend state put them back.
 */
using System;
using DalbeNo.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace SandWars.Tests
{
    /// <summary>The parts as the game joins them: storage and sign-in, the GUI's drawing, sound and menu content, the
    /// renderer and its fade, the missions and models.</summary>
    public class PartsTests
    {
        [Fact]
        public void StorageWritesAndReadsBackThroughTheSelectedDevice()
        {
            // As SelectStorage selects it.
            IAsyncResult result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.One, null, null);
            // The device comes from ending the selector call, as the game selects it.
            Storage storage = new Storage(Guide.EndShowStorageDeviceSelector(result));
            Assert.True(storage.Write("partsfile", new byte[] { 1, 2, 3 }));
            Assert.Equal(new byte[] { 1, 2, 3 }, storage.Read("partsfile"));
            Assert.Null(storage.Read("nosuchfile"));            // LoadTrophies takes null as no trophies yet

            // Without a device (none selected) nothing is kept and nothing fails.
            Storage none = new Storage(null);
            // With no device, Write still reports success and Read gives an empty array, not the
            // null returned for a missing file.
            Assert.True(none.Write("partsfile", new byte[] { 9 }));
            Assert.Empty(none.Read("partsfile"));
        }

        [Fact]
        public void SignInAndPlayerActiveSeeAGamerSignInAndOut()
        {
            GameDriver.ToTitleMenu();
            SignIn signIn = new SignIn();
            PlayerActive players = new PlayerActive();
            // One gamer counts as one player, and player one's pad is the active one.
            players.SetPlayerOne(signIn.Begin(PlayerIndex.One));    // already signed in: Begin returns the gamer
            Assert.Equal(1, players.NumPlayers);
            Assert.Equal(PlayerIndex.One, players.ActivePlayer());

            // A simulated sign-out, which PlayerActive notices as SignedOut.
            SignedInGamer.SignOut(PlayerIndex.One);
            Assert.True(players.SignedOut);
            Assert.Null(signIn.Begin(PlayerIndex.One));              // nobody: asks for the sign-in guide
            Assert.False(signIn.Update());                           // shown once, then done
            SignedInGamer gamer = signIn.Begin(PlayerIndex.One);
            Assert.NotNull(gamer);

            // Reset clears the signed-out state before the gamer is set again.
            players.Reset();
            players.SetPlayerOne(gamer);
            Assert.False(players.SignedOut);
            // Setting null leaves no players.
            players.SetPlayerOne(null);
            Assert.Equal(0, players.NumPlayers);
            GameDriver.Step(2);                                       // the game saw the sign-out too: SignedOut,
            GameDriver.ToTitleMenu();                                 // PRESS START, back to the menu
        }

        [Fact]
        public void GuiDrawsAnImageIntoARenderTarget()
        {
            GraphicsDevice device = GameDriver.Game.GraphicsDevice;
            GraphicalUserInterface gui = Arena.Renderer.Gui;
            RenderTargetBinding[] saved = device.GetRenderTargets();
            BlendState blend = device.BlendState;
            Color[] pixels = new Color[16];
            // A 4x4 target, so the 1x1 image stretched over it fills every pixel.
            using (RenderTarget2D target = new RenderTarget2D(device, 4, 4))
            using (Texture2D image = new Texture2D(device, 1, 1))
            {
                image.SetData(new[] { new Color(200, 100, 40) });
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                // Additive is set before Begin, so the check after End shows which state End
                // leaves.
                device.BlendState = BlendState.Additive;
                gui.Begin();
                gui.DrawImage(image, new Rectangle(0, 0, 4, 4), null, new Vault.Vector4(1, 1, 1, 0.5f));
                gui.End();
                Assert.Same(BlendState.Additive, device.BlendState);   // End restores the states Begin found
                // The saved targets and blend state are put back before reading, so later drawing
                // in the game is unaffected.
                device.SetRenderTargets(saved);
                device.BlendState = blend;
                target.GetData(pixels);
            }
            // Half-transparent over black, not premultiplied (XNA 3.1's AlphaBlend).
            Assert.InRange(pixels[5].R, 98, 102);
            Assert.InRange(pixels[5].G, 48, 52);
            Assert.InRange(pixels[5].B, 18, 22);
        }

        [Fact]
        public void SoundManagerMenuDrawAndNumbersLoadAndAMenuCuePlays()
        {
            GameDriver.Step();
            SoundManager sound = new SoundManager();
            sound.LoadContent();
            MenuDraw draw = new MenuDraw(Arena.Content);
            Assert.True(draw.Size(MenuDraw.MenuTextures.BackgroundMenu).x > 0);
            NumberBuilder numbers = new NumberBuilder();
            // The numbers are compared as Texture2D objects, which match because Arena.Content
            // returns its cached instance of an asset already loaded; 42 gives a leading 0, then
            // 4, then 2.
            Assert.Equal(new[] { Arena.Content.Load<Texture2D>("Numbers//Number0Red"), Arena.Content.Load<Texture2D>("Numbers//Number4Red"),
                Arena.Content.Load<Texture2D>("Numbers//Number2Red") }, numbers.ProduceIntRed(42, 5, 8));

            sound.PlaySound(SoundCue.MenuChoose, false);
            // Update runs before IsPlaying is checked.
            sound.Update();
            Assert.True(sound.soundCues[(int)SoundCue.MenuChoose].IsPlaying);
            // Stops everything, music included, so nothing keeps playing into later tests.
            sound.StopAllSoundsIncludingMusic();
        }

        [Fact]
        public void RendererDrawsAnEmptySceneAndAFadeFrame()
        {
            GraphicsDevice device = GameDriver.Game.GraphicsDevice;
            // A second Renderer over the game's graphics, disposed once its pixel has been read.
            Renderer renderer = new Renderer(Arena.Renderer.Graphics);
            // The foreground paints a white panel over the whole GUI area, so the fade darkens a
            // known colour.
            renderer.Gui.Foreground += () =>
            {
                renderer.Gui.Begin();
                renderer.Gui.DrawPanel(new Vault.Vector2(0, 0), new Vault.Vector2(renderer.Gui.Width, renderer.Gui.Height), new Vault.Vector4(1, 1, 1, 1));
                renderer.Gui.End();
            };
            renderer.Render(new Vault.Scene.Camera("Camera"), new Vault.Scene.Root("Root"));
            renderer.Fade.SetFade();
            Assert.False(renderer.Fade.Render(0.6f));       // half way to black (1.2 s to black)
            Color[] pixel = new Color[1];
            // The back buffer's centre pixel, under both the panel and the fade.
            device.GetBackBufferData(new Rectangle(device.Viewport.Width / 2, device.Viewport.Height / 2, 1, 1), pixel, 0, 1);
            // Disposed before the asserts, so a failing check doesn't leave it undisposed.
            renderer.Dispose();
            // A grey with red equal to blue: darkened white, not tinted.
            Assert.InRange(pixel[0].R, 100, 104);
            Assert.Equal(pixel[0].R, pixel[0].B);
        }

        [Fact]
        public void WarZoneOneHoldsWhatTheLevelLoads()
        {
            GameDriver.Step();
            // As WarZoneManager and Level.LoadLevel read it.
            ContentManager content = new ContentManager(GameDriver.Game.Services, "Content");
            MissionTester.Mission mission = new MissionTester.MissionData(content.Load<MissionTester.MissionData>(@"WarZones\War01")).mission;
            MissionTester.MissionSpecifics spec = mission.mMissionSpec;
            Assert.IsType<FbxGroup>(content.Load<Vault.Scene.Node>(spec.Map));
            DalbeNo.Heightmap heightmap = content.Load<DalbeNo.Heightmap>(spec.DepthMap.name);
            // The heightmap is set up from the mission's size, clip planes and offset before it is
            // sampled.
            heightmap.Initialize(spec.DepthMap.size, spec.DepthMap.size, spec.DepthMap.nearClip, spec.DepthMap.farClip,
                spec.DepthMap.offset.x, spec.DepthMap.offset.y);
            Assert.True(spec.DepthMap.farClip > spec.DepthMap.nearClip);
            // The ground under the player's start must lie between the near and far clip planes.
            float ground = heightmap[mission.mPlayerData.StartPosition.x, mission.mPlayerData.StartPosition.y];
            Assert.InRange(ground, spec.DepthMap.nearClip, spec.DepthMap.farClip);
            // the zone played again: Level initializes the cached heightmap once more, and the ground stays put
            heightmap.Initialize(spec.DepthMap.size, spec.DepthMap.size, spec.DepthMap.nearClip, spec.DepthMap.farClip,
                spec.DepthMap.offset.x, spec.DepthMap.offset.y);
            // A second Initialize on the same cached heightmap must give the same height, not
            // shift it.
            Assert.Equal(ground, heightmap[mission.mPlayerData.StartPosition.x, mission.mPlayerData.StartPosition.y]);
            // The collision model has meshes, and the events include a spawn area for enemies.
            Assert.NotEmpty(content.Load<DalbeNo.CollisionModel>(spec.CMMap).meshes);
            Assert.Contains(mission.mEventData.Events, e => e.Tag == "AllowedSpawnArea");
            Assert.Contains(mission.mItemData.Items, i => i.Type == "DrillStart");   // zone 1's objective: the drill
            content.Dispose();
        }

        [Fact]
        public void EveryModelTheCodeLoadsReadsThroughFbxReader()
        {
            GameDriver.Step();
            ContentManager content = new ContentManager(GameDriver.Game.Services, "Content");
            foreach (string name in new[] { "DF", "DFGreen", "Shop/LaserLvl1", "Shop/LaserLvl2", "Shop/LaserLvl3", "Shop/GrenadeLvl1",
                "Shop/GrenadeLvl2", "Shop/GrenadeLvl3", "Shop/FlamerLvl1", "Shop/FlamerLvl2", "Shop/FlamerLvl3", @"Items\CrystalModel",
                @"Items\PowerOrb", @"Items\HealthOrb", @"Items\Floor", @"Items\Pod", @"Items\AnimatedTurret", @"Items\WallCircle",
                @"Items\drill_01", @"Items\drill_02", @"Items\TurretWTop", @"Items\AnimationDrill", "Enemies/crawler-animated",
                "Enemies/jumper-animated", @"Enemies\worm-animated", "Environment/Pod", @"Environment\Rocks", "Environment/DustDevilTest",
                "FlameModel", "Maps//StenRose_Up", @"Maps\War01", @"Maps\War02", @"Maps\War03", @"Maps\War04" })
            {
                // Each model must load as an FbxGroup with a Default take; the asset name is the
                // failure message, so a failing run names the model.
                FbxGroup model = Assert.IsType<FbxGroup>(content.Load<Vault.Scene.Node>(name));
                Assert.True(model.takes.ContainsKey("Default"), name);
            }
            // Unloads everything this ContentManager loaded.
            content.Dispose();
        }
    }
}
