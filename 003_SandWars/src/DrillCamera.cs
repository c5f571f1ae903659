/*
 * Keeps a perspective camera over the drill. The projection is fixed at construction with a 60
 * degree field of view, a 16:9 aspect and planes at 50 and 200. Every Update re-reads the drill
 * position and sets View to the inverse of a LookAt from 120 units up the z axis, with y as up.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Vault;
using Vault.Scene;
using DalbeNo.Graphics;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace SandWars
{
    public class DrillCamera : CameraImplementation
    {
        Vault.Vector3 target;
        Vault.Vector3 position;

        public DrillCamera()
        {
            Projection = Matrix4x4.Perspective((float)(System.Math.PI / 3), 16f / 9f, 50, 200);

            // Reading the target here needs Arena.AssetManager.ObjectiveManager.Drill to exist
            // when the camera is built.
            UpdateTarget();
        }

        public void UpdateTarget()
        {
            target = Arena.AssetManager.ObjectiveManager.Drill.Position();
            position = target;
        }

        public override void Update(float elapsed)
        {
            UpdateTarget();

            View = Matrix4x4.LookAt(
                new Vault.Vector3(position.x, position.y, position.z + 120),
                new Vault.Vector3(position.x, position.y, position.z),
                new Vault.Vector3(0, 1, 0)).Inverse();
        }
    }
}
