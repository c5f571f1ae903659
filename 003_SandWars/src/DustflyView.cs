/*
 * Builds and draws a small preview scene of up to two Dustfly characters, with its own camera,
 * shadow-casting light and root that the constructor sets up. AddPlayer1 and AddPlayer2 must run
 * before any method that sets up or removes a character, since those methods write through the
 * player1 and player2 fields. Whether a character is in the scene is decided by scanning the
 * root's direct children for the names "DustFlyTransformPlayer1" and "DustFlyTransformPlayer2". In
 * character mode, PrepareToDrawCharacters poses the living players side by side for Draw. In shop
 * mode, PrepareToDrawShop builds unplaced models and DrawRotated shows only the current buyer,
 * turning them on every call.
 */
using System;
using DalbeNo;
using DalbeNo.Graphics;
using Vault;
using Vault.Scene;
using Math = System.Math;


namespace SandWars
{
	//This is the class that manages the characters shown in the shop.
	public class DustflyView
	{
        //This class holds a Dustfly character of one player: its transform and its model.
        public class DustflyPlayer
        {
            public DustflyPlayer() { }

            public Group DustflyTransform { get; set; }

            public FbxGroup Model { get; set; }
        }

        //Scene objects of the view.
        Group cameraTransform;
        /// <summary>
        /// Both stay null until AddPlayer1 or AddPlayer2 is called.
        /// </summary>
        DustflyPlayer player1;
        DustflyPlayer player2;

        Vault.Scene.Camera camera;
        Root root;

        DirectionalLight light;
        Group lightTransform;

        /// <summary>
        /// Reset to true by UnloadCharacters and cleared there for dead players, so only living
        /// players' characters are removed.
        /// </summary>
        bool showPlayer1 = true;
        bool showPlayer2 = true;

		public DustflyView()
        {
            //Camera are set to these specific values for camera viewport
            cameraTransform = new Group("ShopCameraTransform");
			// The camera sits at (0,-20,10) and aims at (0,0,4), about 20.9 units away, with +Z as
			// up.
			cameraTransform.Local = Transform.LookAt(
				new Vector3(0f, -20f, 10f),
				new Vector3(0f, 0f, 4f),
				new Vector3(0f, 0f, 1f)
				);
            camera = new Vault.Scene.Camera("ShopCamera");
            // This gives a 45 degree (pi/4 radian) vertical field of view and a 16:9 aspect ratio,
            // with near 10 and far 25; the player 1 pose at (8,0,5) lies about sqrt(64+400+25) ≈
            // 22.1 units from the camera, inside that range.
            camera.projection = Matrix4x4.Perspective(45.0f * (float)Math.PI / 180.0f, 16.0f / 9.0f, 10.0f, 25.0f);
			cameraTransform.Add(camera);

            //Lights are set to these specific values for the camera viewport
            lightTransform = new Group("ShopLightGroup");
            lightTransform.Local = Transform.LookAt(
                new Vector3(10.0f, -10.0f, 10.0f),
                new Vector3(0.0f, 0.0f, 0.0f),
                new Vector3(0.0f, 1.0f, 0.0f)
                );
            light = new DirectionalLight("ShopLight");
            light.CastShadows = true;
            lightTransform.Add(light);

            //Initialise the actual root
            root = new Root("ShopRoot");

            //Add both cameras and lights to the shop scene
            root.Add(cameraTransform);
            root.Add(lightTransform);
        }

        //Preparation for characters and camera functions

        //Create player 1

        public void AddPlayer1()
        {
            player1 = new DustflyPlayer();
        }

        //Create player 2

        public void AddPlayer2()
        {
            player2 = new DustflyPlayer();
        }

        /// <summary>
        /// The name check keeps a second copy of the transform from being added to the root.
        /// </summary>
        public void AddPlayer2ToScene()
        {
            if (IsItAdded("DustFlyTransformPlayer2") == false)
            {
                CharacterInitiation("Player2");
            }
        }

        public void RemovePlayer2FromScene()
        {
            // Without this check, Remove would be called for a transform that is not in the root.
            if (IsItAdded("DustFlyTransformPlayer2") == true)
            {
                root.Remove(player2.DustflyTransform);
            }
        }

        //Remove characters from the scene.
        public void UnloadCharacters()
        {
            // The flags are reset first so that deaths from an earlier call do not carry over.
            showPlayer1 = true;
            showPlayer2 = true;
            
            if(Arena.Players.PlayerCount == 1)
            {
                // With one player, the first child named for player 1 is removed, and the loop
                // stops right after the removal.
                for (int i = 0; i < root.Children.Count; i++) 
		        {
			        if (root.Children[i].Name == "DustFlyTransformPlayer1")
			        {
                        root.Remove(player1.DustflyTransform);
                        break;

			        }
		        }
            }

            else if (Arena.Players.PlayerCount == 2)
            {
                // A dead player's flag is cleared, so that player's transform is left in the root.
                if (Arena.Players.Player(0).IsDead)
                {
                    showPlayer1 = false;
                    
                }

                if (Arena.Players.Player(1).IsDead)
                {
                    showPlayer2 = false;
                }

                // The loop runs backward so that removing a child does not shift the indices still
                // to be visited.
                for (int i = root.Children.Count - 1; i >= 0; i--) 
		        {
			        if (showPlayer1 == true && root.Children[i].Name == "DustFlyTransformPlayer1")
			        {
                        root.Remove(player1.DustflyTransform);
			        }
			        else if (showPlayer2 == true && root.Children[i].Name == "DustFlyTransformPlayer2")
			        {
                        root.Remove(player2.DustflyTransform);
			        }
		        }
            }
        }

        /// <summary>
        /// Linear search over the root's direct children only; an empty root returns false.
        /// </summary>
        bool IsItAdded(string name)
        {
            for (int i = 0; i < root.Children.Count; i++)
            {
                if (root.Children[i].Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        //Adds the characters of the living players to the scene.
        public void PrepareToDrawCharacters()
        {
            // With one player, player 1 is added even if dead; any other count reads Player(0) and
            // Player(1) and adds only the living ones.
            if (Arena.Players.PlayerCount == 1)
            {
                if (IsItAdded("DustFlyTransformPlayer1") == false)
                {
                    CharacterInitiation("Player1");
                }
            }
            else
            {
                if(Arena.Players.Player(0).IsDead == false && IsItAdded("DustFlyTransformPlayer1") == false)
                {
                    CharacterInitiation("Player1");
                }
                if(Arena.Players.Player(1).IsDead == false && IsItAdded("DustFlyTransformPlayer2") == false)
                {
                    CharacterInitiation("Player2");
                }
            }

        }

        /// <summary>
        /// Each call makes a new transform and reloads the model, so callers check IsItAdded first
        /// to avoid a duplicate in the root.
        /// </summary>
        private void CharacterInitiation(string player)
        {
            if (player == "Player1")
            {
                player1.DustflyTransform = new Group("DustFlyTransformPlayer1");
                player1.DustflyTransform.Local = Transform.Identity;
                
                player1.Model = Arena.Content.Load<FbxGroup>("DF");
                

                // Player 1 sits at x = 8, turned -pi/4 (-45 degrees) about Z and tilted 0.35
                // radians (about 20 degrees) about X.
                player1.DustflyTransform.Local.Position = new Vector3(8f, 0.0f, 5f);
                player1.DustflyTransform.Local.RotateLocal((float)(-1 * (Math.PI) / 4), new Vector3(0, 0, 1));
                player1.DustflyTransform.Local.RotateLocal((float)(0.35f), new Vector3(1f, 0f, 0f));
                
                Group tempWeaponTag = null;
                // If several nodes match "weaponDummy", the delegate keeps the last one; it keeps
                // null if that node is not a Group.
                Find.ForEach(player1.Model, "weaponDummy", delegate(Node node)
				{
					tempWeaponTag = node as Group; 
				});
                if (tempWeaponTag != null)
                {
                    // Removing index 0 until the count reaches zero empties the dummy, so the
                    // preview shows no weapon.
                    while (tempWeaponTag.Children.Count != 0)
                    {
                        tempWeaponTag.Remove(tempWeaponTag.Children[0]);
                    }
                }
                // The model goes under the posed transform before the transform enters the root,
                // so the pose applies to the model.
                player1.DustflyTransform.Add(player1.Model);
                root.Add(player1.DustflyTransform);
            }

            else if (player == "Player2")
            {
                player2.DustflyTransform = new Group("DustFlyTransformPlayer2");
                player2.DustflyTransform.Local = Transform.Identity;
                
                player2.Model = Arena.Content.Load<FbxGroup>("DFGreen");

                // Mirrors player 1: x = -8 and +pi/4 about Z, with the same 0.35 radian tilt.
                player2.DustflyTransform.Local.Position = new Vector3(-8f, 0.0f, 5f);
                player2.DustflyTransform.Local.RotateLocal((float)((Math.PI) / 4), new Vector3(0, 0, 1));
                player2.DustflyTransform.Local.RotateLocal((float)(0.35f), new Vector3(1f, 0f, 0f));
                
                Group tempWeaponTag = null;
                Find.ForEach(player2.Model, "weaponDummy", delegate(Node node)
                {
                    tempWeaponTag = node as Group;
                });
                if (tempWeaponTag != null)
                {
                    while (tempWeaponTag.Children.Count != 0)
                    {
                        tempWeaponTag.Remove(tempWeaponTag.Children[0]);
                    }
                }
                player2.DustflyTransform.Add(player2.Model);
                root.Add(player2.DustflyTransform);
            }
            
        }

        //Prepares the players' characters for the shop scene, where only the current buyer is shown and rotated.
        int savedBuyer = -1;

        /// <summary>
        /// Resetting savedBuyer to -1 makes the next DrawRotated treat any buyer as new and add it;
        /// the transforms are not added to the root here and keep the identity pose, at the origin.
        /// </summary>
        private void ShopInitiation(string player)
        {
            savedBuyer = -1;
            if (player == "Player1")
            {
                player1.DustflyTransform = new Group("DustFlyTransformPlayer1");
                player1.DustflyTransform.Local = Transform.Identity;
                
                player1.Model = Arena.Content.Load<FbxGroup>("DF");
                player1.DustflyTransform.Add(player1.Model);
            }

            else if (player == "Player2")
            {
                player2.DustflyTransform = new Group("DustFlyTransformPlayer2");
                player2.DustflyTransform.Local = Transform.Identity;
                
                player2.Model = Arena.Content.Load<FbxGroup>("DFGreen");
                player2.DustflyTransform.Add(player2.Model);
            }
        }

        /// <summary>
        /// A player count other than 1 or 2 builds nothing.
        /// </summary>
        public void PrepareToDrawShop()
        {
            if (Arena.Players.PlayerCount == 1)
            {
                ShopInitiation("Player1");
            }
            else if (Arena.Players.PlayerCount == 2)
            {
                ShopInitiation("Player1");
                ShopInitiation("Player2");

            }
        }

		public void Position(Vector3 position)
        {
          
        }

        public void Draw()
        {
            // Updates the scene from the root with the identity as its parent transform, then
            // renders it through the shop camera.
            Root.Update(Transform.Identity);
            Arena.Renderer.Render(DustflyCamera,Root);
        }

        private void ShopAddPlayer(int player)
        {
            // Reads savedBuyer, which DrawRotated has just set to the same value it passes in.
            if (savedBuyer == 0)
            {
                root.Add(player1.DustflyTransform);
            }
            else if (savedBuyer == 1)
            {
                root.Add(player2.DustflyTransform);
            }
        }

        private void ShopRemovePlayer(int player)
        {
            // The starting value -1 matches neither branch, so the first buyer change removes
            // nothing.
            if (player == 0)
            {
                root.Remove(player1.DustflyTransform);
            }
            else if (player == 1)
            {
                root.Remove(player2.DustflyTransform);
            }
        }

        //Draw the Dustfly of the current buyer, rotating it a little each call.
        public void DrawRotated(float angle, int currentBuyer)
        {
            // On a buyer change, the old buyer's transform leaves the root and the new one's is
            // added, so only one character shows.
            if (savedBuyer != currentBuyer)
            {
                ShopRemovePlayer(savedBuyer);
                savedBuyer = currentBuyer;
                ShopAddPlayer(savedBuyer);
            }
            if (currentBuyer == 0)
            {
                // The turn adds up on the transform, 0.01 radians per call, so a full turn takes
                // about 2π/0.01 ≈ 628 calls.
                player1.DustflyTransform.Local.RotateLocal(0.01f, new Vector3(0f, 0f, 1f));
            }
            else
            {
                // Any buyer index other than 0 turns player 2.
                player2.DustflyTransform.Local.RotateLocal(0.01f, new Vector3(0f, 0f, 1f));
            }
            Root.Update(Transform.Identity);
            Arena.Renderer.Render(DustflyCamera, Root);
        }

        //Getter methods for drawing functions and cameras.

        public Vault.Scene.Camera DustflyCamera
        {
            get 
            {
                return camera;
            }
        }

        public Root Root
        {
            get 
            {
                return root;
            }
        }

        public DirectionalLight DirectionalLight
        {
            get
            {
                return light;
            }
        }

        public Group LightGroup
        {
            get
            {
                return lightTransform;
            }
        }

        /// <summary>
        /// These return null until AddPlayer1 or AddPlayer2 has run.
        /// </summary>
        public DustflyPlayer Player1
        {
            get
            {
                return player1;
            }
        }

        public DustflyPlayer Player2
        {
            get
            {
                return player2;
            }
        }
    }
}
