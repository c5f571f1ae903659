/*
 * Draws collision debug geometry as lines through a scene model. On each render the stored draw
 * call is queued on the renderer's path, and the nested mesh's Draw then sends line primitives
 * straight to the graphics device. Each frame it outlines the shape of every static and dynamic
 * collision entity, then the connection grid with the cell under the first player in red, then
 * each enemy no-spawn circle. The constructor builds the draw call only when the line material has
 * a draw sequence; without one, nothing is queued. It also builds a textured plane that uses the
 * heightmap debug material and has its own world transform.
 */
using System;
using System.Collections.Generic;
using Vault;
using Vault.Render;
using static Vault.Render.Path;
using Vault.Scene;
using DalbeNo.Graphics;
using static DalbeNo.Collide;
using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
    public class CollisionModelDebug : Vault.Scene.Model
    {
        private Renderer renderer;
        private Mesh mesh;
        private Vault.Render.Mesh heightmap;
        private DalbeNo.Graphics.DrawCall drawCall;

        /// <summary>
        /// The frustum is not used: the whole debug set is queued on every render whenever a draw
        /// call exists.
        /// </summary>
        public override void Render( Frustum frustum )
        {
            if (drawCall != null)
            renderer.Path.Add(drawCall);
        }
        
        public CollisionModelDebug( Renderer renderer, Microsoft.Xna.Framework.Graphics.Texture2D texture, float width, float height, float offsetX, float offsetY) : base("DebugCollisionModel")
        {
            this.renderer = renderer;
            this.mesh = new Mesh(renderer);
            Material hmapMaterial = new Material();
            hmapMaterial.index = renderer.Path.GetMaterial("HeightmapDebug");
            hmapMaterial.parameters["Image"].Set(texture);
            // The plane is turned a quarter turn (0.5π radians) about the x axis and then shifted
            // by the given offsets in x and y.
            hmapMaterial.parameters["World"].Set(Vault.Matrix4x4.Rotation(0.5f*Vault.Math.Pi, 1, 0, 0)*Vault.Matrix4x4.Translation(offsetX, offsetY, 0));
            this.heightmap = new Mesh<VertexPositionNormalUV>(Primitive.Plane(renderer.Graphics.Device, width, height), hmapMaterial);
            // Only the first draw sequence of the line material is used. If the list is empty,
            // drawCall stays null and Render queues nothing.
            List<Vault.Render.Path.DrawSequence> shaders = renderer.Path.GetDrawSequences(mesh.GetMaterial());
            if (shaders.Count > 0)
            {
                drawCall = new DalbeNo.Graphics.DrawCall(mesh, shaders[0].shader, renderer.Context, shaders[0].index | 1);
            }
            // The mesh keeps a reference to the call so DrawGrid can commit its colour changes
            // through it.
            mesh.DrawCall = drawCall;
        }

        /// <summary>
        /// A line mesh whose geometry is rebuilt on every draw from the current game state rather
        /// than kept in buffers. All output goes through DrawUserPrimitives with a position-only
        /// vertex declaration.
        /// </summary>
        private class Mesh : Vault.Render.Mesh
        {
            /// <summary>
            /// Length, in world units, of the marker drawn for each mesh segment normal.
            /// </summary>
            private const float NormalLength = 2f;
            private Microsoft.Xna.Framework.Graphics.VertexDeclaration declaration;
            private int material;
            private Parameters parameters;
            private MatrixValue world = new MatrixValue(Matrix4x4.Identity);
            private Microsoft.Xna.Framework.Graphics.GraphicsDevice device;

            public DalbeNo.Graphics.DrawCall DrawCall;

            public Mesh( Renderer renderer )
            {
                this.device = renderer.Graphics.Device;
                // The stride of 8 bytes holds one two-float position at offset 0, which matches
                // the Vault.Vector2 arrays passed to DrawUserPrimitives.
                this.declaration = new Microsoft.Xna.Framework.Graphics.VertexDeclaration(8, new VertexElement[] {
                    new VertexElement(0, VertexElementFormat.Vector2, VertexElementUsage.Position, 0) });
                this.material = renderer.Path.GetMaterial("Lines");
                this.parameters = new Parameters();
                this.parameters["World"] = world;
                // Lines start as opaque white; DrawGrid switches to red only for the player's
                // cell.
                this.parameters["Color"].Set(new Vector4(1, 1, 1, 1));
            }

            // Don't call this directly. Only intended for use by DrawCall.
            public void Draw()
            {
                DrawEntities(God.StaticEntities);
                DrawEntities(God.DynamicEntities);
                DrawGrid();
                DrawNoSpawnCircles();
            }

            private void DrawEntities(ListObject<Entity> head)
            {
                // Walks the singly linked entity list until its null tail and draws each entity's
                // current collision shape.
                while (head != null)
                {
                    Draw(head.Data.Shape());
                    head = head.Next;
                }
            }

            public int GetMaterial()
            {
                return material;
            }

            public Parameters GetParameters()
            {
                return parameters;
            }

            private void Draw( Shape shape )
            {
                // Only circles and meshes are drawn; any other shape type falls through the switch
                // and draws nothing.
                switch( shape.Type() )
                {
                    case ShapeType.Circle:
                        Draw((Circle)(shape));
                        break;
                    case ShapeType.Mesh:
                        Draw((DalbeNo.Collide.Mesh)(shape)); break;
                }
            }

            private void Draw(DalbeNo.Collide.Mesh mesh)
            {
                // The mesh points are drawn as an open strip, followed by one normal marker per
                // segment.
                Draw(mesh.points);
                DrawNormals(mesh);
            }

            private void DrawNormals(DalbeNo.Collide.Mesh mesh)
            {
                // Two entries per segment: n points give n − 1 segments and 2(n − 1) entries.
                Vault.Vector2[] normals = new Vault.Vector2[(mesh.points.Length - 1) * 2];
                for (int i = 0; i < mesh.points.Length - 1; i++)
                {
                    Vault.Vector2 p = mesh.points[i + 1] - mesh.points[i];
                    normals[i * 2] = mesh.points[i] + p / 2;
                    // Each marker starts at the segment midpoint and extends NormalLength along
                    // the normalised perpendicular. For points (0,0) and (4,0) it starts at (2,0)
                    // and ends 2 units away from it.
                    normals[i * 2 + 1] = normals[i * 2] + p.Perpendicular().Normalize() * NormalLength;
                }
                // In a line list each consecutive pair of entries is a separate line, so
                // normals.Length / 2 lines are drawn.
                device.DrawUserPrimitives(PrimitiveType.LineList, normals, 0, normals.Length / 2, declaration);
            }

            private void DrawNoSpawnCircles()
            {
                foreach (MissionTester.EnemyData.NoSpawnCircle circle in Arena.EnemyManager.SpawnCoordinator.Circles)
                {
                    // Each no-spawn circle is turned into a collision circle so that it can reuse
                    // the circle outline drawing.
                    Draw(new Circle(circle.Radii, new Vector2(circle.Position.x, circle.Position.y)));
                }
            }

            private void DrawGrid()
            {
                // Cell sizes are truncated to integers for the corner arithmetic below.
                int cellWidth = (int)Arena.Connect.Grid.CellWidth;
                int cellHeight = (int)Arena.Connect.Grid.CellHeight;
                int columnAmount = Arena.Connect.Grid.Columns;
                int rowAmount = Arena.Connect.Grid.Rows;

                // Only player 0 decides which cell is highlighted.
                Vector2 pos = new Vector2(Arena.Players.Player(0).Position().x, Arena.Players.Player(0).Position().y);

                int myTile = Arena.Connect.Grid.CellIndex(pos.x, pos.y);
                // Tracks whether the colour parameter is currently red. The colour is then set and
                // committed only when consecutive cells switch between highlighted and plain, not
                // once per cell.
                bool shouldSetRed = false;
                for (int y = 0; y < rowAmount; y++)
                {
                    for (int x = 0; x < columnAmount; x++)
                    {
                        float tilePosX = Arena.Connect.Grid.Offset.x + x * cellWidth;
                        float tilePosY = Arena.Connect.Grid.Offset.y + y * cellHeight;

                        // Four corners drawn as a line strip give three of the cell's four sides.
                        Vector2[] lPoints = new[]{
										    new Vector2(tilePosX, tilePosY),
										    new Vector2(tilePosX + cellWidth, tilePosY),
										    new Vector2(tilePosX + cellWidth, tilePosY + cellHeight),
										    new Vector2(tilePosX, tilePosY + cellHeight),};
                        // A cell is highlighted when the grid maps its first corner to the same
                        // index as the player's position.
                        if (Arena.Connect.Grid.CellIndex(tilePosX, tilePosY) == myTile)
                        {
                            if (!shouldSetRed)
                            {
                                this.parameters["Color"].Set(new Vault.Vector4(1, 0, 0, 1));
                                DrawCall.Commit();
                                shouldSetRed = true;
                            }
                            Draw(lPoints);
                        }
                        else
                        {
                            if (shouldSetRed)
                            {
                                this.parameters["Color"].Set(new Vault.Vector4(1, 1, 1, 1));
                                DrawCall.Commit();
                                shouldSetRed = false;
                            }
                            Draw(lPoints);
                        }
                    }
                }
            }

            private void Draw(DalbeNo.Collide.Circle circle)
            {
                // 17 points give 16 segments: the angle step is 2π/16, and i = 16 lands back on
                // 2π, which closes the outline. For example, i = 4 gives angle π/2, the point at
                // position + (0, radius).
                Vault.Vector2[] points = new Vault.Vector2[17];
                for (int i = 0; i <= 16; i++)
                {
                    float angle = Vault.Math.Pi * 2 / 16 * i;
                    points[i] = circle.radius * new Vault.Vector2(
                        Vault.Math.Cos(angle),
                        Vault.Math.Sin(angle)) + circle.position;
                }

                Draw(points);
            }

            private void Draw(Vault.Vector2[] points)
            {
                // A strip of n points draws n − 1 connected segments.
                device.DrawUserPrimitives<Vault.Vector2>(PrimitiveType.LineStrip, points, 0, points.Length - 1, declaration);
            }
        }
    }
}
