/*
 * Builds and animates one player's craft in the scene graph. The constructor loads the craft and
 * default laser models once per player slot, wraps them in per-instance FbxGroups and hangs the
 * gun on the weaponDummy node. It also flips the model half a turn about Z and adds the
 * environment map to every mesh. Update eases the shown yaw, roll and pitch toward the physics
 * body, places the group and turns the gun toward the aim.
 */
using Microsoft.Xna.Framework.Content;
using Vault;
using Vault.Render;
using Vault.Scene;
using DalbeNo.Graphics;

namespace SandWars
{
	public class DustFly
	{
        /// <summary>
        /// These caches are indexed by player slot, so player must be 0 or 1. The first modelName
        /// loaded for a slot is reused by every later DustFly for that slot.
        /// </summary>
        static FbxGroup[] modelInstance = new FbxGroup[2];
        static FbxGroup[] gunInstance = new FbxGroup[2];
		FbxGroup[] gunModel = new FbxGroup[2];

		const float MaxYawSpeed = 1.5f * Math.TwoPi;

		Group group;
		Group[] weaponTag = new Group[2];

        ShieldModel shield;

		float yaw;
		float pitch;
		float roll;
        TextureValue environmentMap;

		public DustFly(ContentManager content, string modelName, int player)
		{
            if (modelInstance[player] == null)
            {
                modelInstance[player] = content.Load<FbxGroup>(modelName);
            }
            FbxGroup model = new FbxGroup(modelInstance[player]);
            

            // If several nodes are named weaponDummy the last one visited is kept. If there are
            // none, weaponTag stays null and adding the gun below throws.
            Find.ForEach(model, "weaponDummy", delegate(Node node)
            {
                weaponTag[player] = node as Group;
            });

            if (gunInstance[player] == null)
            {
                gunInstance[player] = content.Load<FbxGroup>("Shop/LaserLvl1");
            }

            gunModel[player] = new FbxGroup(gunInstance[player]);

            //reverse the model as it is rendered the
            //wrong way around
            Transform flipTrans = new Transform(Matrix3x3.Rotation(Math.Pi, 0, 0, 1));

			group = new Group("PlayerGroup")
				.Add(new Group("ModelGroup", flipTrans)
					.Add(model));
            weaponTag[player].Add(gunModel[player]);

            environmentMap = new TextureValue(Arena.Content.Load<Microsoft.Xna.Framework.Graphics.Texture>("environment"));
            AddEnvironmentMap(model);

            shield = new ShieldModel("Shield", Arena.Renderer);
		}

		public void Update(Body body, float aim, float elapsed, int player)
		{
			yaw   += DeltaAngle(body.yaw,   yaw,   elapsed);
			roll  += DeltaAngle(body.roll,  roll,  elapsed);
			pitch += DeltaAngle(body.pitch, pitch, elapsed);

			group.Local = Transform.Identity;
			group.Local.Rotate(yaw, 0, 0, 1);
			// Pitch and roll turn about the first and second rows of the orientation after the yaw
			// turn, so they follow the craft's current heading.
			group.Local.Rotate(-pitch, group.Local.Orientation.Row(0));
			group.Local.Rotate(-roll, group.Local.Orientation.Row(1));

			group.Local.Position = body.position;
		
			// The gun sits under the rotated group, so its angle is taken relative to the body's
			// yaw. With aim equal to body.yaw, the gun turns by -π.
			gunModel[player].Local.Orientation = Matrix3x3.Rotation(-(aim - body.yaw + Math.Pi), 0, 0, 1);
        }

        public void ActivateShield()
        {
            group.Add(shield);
        }

        public void DeactivateShield()
        {
            group.Remove(shield);
        }

		/// <summary>
		/// Allows access from outside the class to the group surrounding the DustFly model
		/// </summary>
		public Group Group
		{
			get { return group; }
		}

        public void AddLatestGunModel(FbxGroup group, int player)
        {
            gunModel[player] = group;
            // Empties the weapon tag one child at a time from index 0, so the new gun is its only
            // child.
            while ( weaponTag[player].Children.Count != 0)
            {
                weaponTag[player].Remove(weaponTag[player].Children[0]);
            }
            weaponTag[player].Add(group);
        }

		/// <summary>
		/// Returns a signed step that moves current angle b toward target angle a. The gap comes
		/// from the headings' dot product. It is multiplied by elapsed × MaxYawSpeed whenever that
		/// factor is below 1: at 1/60 s the factor is about 0.157, so roughly 16 percent of the gap
		/// closes per frame. The sign of the 2D cross product sets the turn direction.
		/// </summary>
		static float DeltaAngle(float a, float b, float elapsed)
		{
			Vector2 aHeading = Heading(a);
			Vector2 bHeading = Heading(b);

			// Calculate the angle between the two
			float delta = Math.Acos(Math.Saturate(aHeading.Dot(bHeading)));

			// Calc the maximum yaw speed for this frame and scale back if necessary
			float max = elapsed * MaxYawSpeed;
			delta = Math.Min(delta, delta*max);

			return aHeading.x*bHeading.y - aHeading.y*bHeading.x < 0 ? delta: -delta;
		}

		static Vector2 Heading(float yaw)
		{
			return new Vector2(Math.Cos(yaw), Math.Sin(yaw));
		}



        /// <summary>
        /// Traverses through the hierarchy of nodes
        /// associated with the model. Once it finds
        /// a valid mesh, it adds the source texture
        /// to that mesh.
        /// </summary>
        /// <param name="node"></param>
        void AddEnvironmentMap(Vault.Scene.Node node)
        {
            DalbeNo.Graphics.Model<DalbeNo.Graphics.FbxVertex> modelPart = node as DalbeNo.Graphics.Model<DalbeNo.Graphics.FbxVertex>;
            if (null != modelPart)
            {
                foreach (Vault.Render.Mesh m in modelPart.Meshes)
                {
                    m.GetParameters().Insert("EnvironmentMap", environmentMap);
                }
            }

            Vault.Scene.Group group = node as Vault.Scene.Group;
            if (null != group)
            {
                foreach (Vault.Scene.Node n in group.Children)
                {
                    AddEnvironmentMap(n);
                }
            }
        }
	}
}
