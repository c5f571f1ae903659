using System;
using System.Linq;
using Vault;

namespace DalbeNo.Graphics
{
    /// <summary>
    /// A static class to generate point-related geometry.
    /// </summary>
    public static class Primitive
    {
        /// <summary>
        /// Generate a plane geometry.
        /// </summary>
        /// <param name="device">GraphicsDevice to create the geometry with.</param>
        /// <param name="width">The length of the plane on the X axis.</param>
        /// <param name="depth">The length of the plane on the Z axis.</param>
        /// <returns>A plane geometry.</returns>
        static public Geometry<VertexPositionNormalUV> Plane(Microsoft.Xna.Framework.Graphics.GraphicsDevice device, float width, float depth)
        {
            // Centered on the origin. Width 4 and depth 2 give corners at x = ±2 and z = ±1, all
            // on y = 0 with normal +Y.
            float halfWidth = width / 2.0f;
            float halfDepth = depth / 2.0f;

            VertexPositionNormalUV[] vertices = new VertexPositionNormalUV[4];
            vertices[0].position = new Vector3(-halfWidth, 0.0f, -halfDepth);
            vertices[0].normal = new Vector3(0.0f, 1.0f, 0.0f);
            vertices[0].uv = new Vector2(0.0f, 1.0f);
            vertices[1].position = new Vector3(halfWidth, 0.0f, -halfDepth);
            vertices[1].normal = new Vector3(0.0f, 1.0f, 0.0f);
            vertices[1].uv = new Vector2(1.0f, 1.0f);
            vertices[2].position = new Vector3(halfWidth, 0.0f, halfDepth);
            vertices[2].normal = new Vector3(0.0f, 1.0f, 0.0f);
            vertices[2].uv = new Vector2(1.0f, 0.0f);
            vertices[3].position = new Vector3(-halfWidth, 0.0f, halfDepth);
            vertices[3].normal = new Vector3(0.0f, 1.0f, 0.0f);
            vertices[3].uv = new Vector2(0.0f, 0.0f);

            // Two triangles sharing the diagonal from vertex 0 to vertex 2.
            ushort[] indices = new ushort[6];
            indices[0] = 0; indices[1] = 1; indices[2] = 2;
            indices[3] = 0; indices[4] = 2; indices[5] = 3;

            return new Geometry<VertexPositionNormalUV>(device, vertices, indices);
        }

        /// <summary>
        /// Generate a box geometry.
        /// 
        /// Front defines the face of the rectangle that points towards the viewer.
        /// Back defines the other face.
        /// 
        /// Top defines the top face of the box.
        /// Bottom defines the bottom face of the box.
        /// Left defines the left face of the box.
        /// Right defines the right face of the box.
        /// </summary>
        /// <param name="device">GraphicsDevice to create the geometry with.</param>
        /// <param name="leftTopFront">The left top end of the front rectangle.</param>
        /// <param name="rightTopFront">The right top end of the front rectangle.</param>
        /// <param name="leftBottomFront">The left bottom end of the front rectangle.</param>
        /// <param name="rightBottomFront">The right bottom end of the front rectangle.</param>
        /// <param name="leftTopBack">The left top end of the back rectangle.</param>
        /// <param name="rightTopBack">The right top end of the back rectangle.</param>
        /// <param name="leftBottomBack">The left bottom end of the back rectangle.</param>
        /// <param name="rightBottomBack">The right bottom end of the back rectangle.</param>
        /// <returns>A box geometry.</returns>
        static public Geometry<VertexPositionNormalUV> Box(
            Microsoft.Xna.Framework.Graphics.GraphicsDevice device,
            Vector3 leftTopFront, Vector3 rightTopFront, Vector3 leftBottomFront, Vector3 rightBottomFront,
            Vector3 leftTopBack, Vector3 rightTopBack, Vector3 leftBottomBack, Vector3 rightBottomBack)
        {
            // 24 vertices: 4 for each of the face
            VertexPositionNormalUV[] vertices = new VertexPositionNormalUV[4 * 6];

            {
                // Each face normal is the cross product of two edges leaving one corner. With
                // corners laid out as the six-float Box builds them (right > left, top > bottom,
                // back > front), every normal points outward; here +X cross +Y gives +Z. A face
                // with zero extent along either edge hands Normalize a zero vector.
                Vector3 normBack = rightBottomBack - leftBottomBack;
                normBack = normBack.Cross(leftTopBack - leftBottomBack).Normalize();

                // back
                vertices[0].position = leftTopBack;
                vertices[0].normal = normBack;
                vertices[0].uv = new Vector2(1.0f, 0.0f);
                vertices[1].position = rightTopBack;
                vertices[1].normal = normBack;
                vertices[1].uv = new Vector2(0.0f, 0.0f);
                vertices[2].position = rightBottomBack;
                vertices[2].normal = normBack;
                vertices[2].uv = new Vector2(0.0f, 1.0f);
                vertices[3].position = leftBottomBack;
                vertices[3].normal = normBack;
                vertices[3].uv = new Vector2(1.0f, 1.0f);
            }

            Vector3 normLeft;
            Vector3 normRight;
            Vector3 normTop;
            Vector3 normBottom;

            {
                Vector3 normFront = leftTopFront - leftBottomFront;
                // The up edge crossed with the right edge gives -Z, away from the back face.
                normFront = normFront.Cross(rightBottomFront - leftBottomFront).Normalize();

                // front
                vertices[4].position = leftTopFront;
                vertices[4].normal = normFront;
                vertices[4].uv = new Vector2(0.0f, 0.0f);
                vertices[5].position = leftBottomFront;
                vertices[5].normal = normFront;
                vertices[5].uv = new Vector2(0.0f, 1.0f);
                vertices[6].position = rightBottomFront;
                vertices[6].normal = normFront;
                vertices[6].uv = new Vector2(1.0f, 1.0f);
                vertices[7].position = rightTopFront;
                vertices[7].normal = normFront;
                vertices[7].uv = new Vector2(1.0f, 0.0f);
            }
            {
                //left
                normLeft = leftBottomBack - leftBottomFront;
                // Gives -X for the left face.
                normLeft = normLeft.Cross(leftTopFront - leftBottomFront).Normalize();
                vertices[8].position = leftTopBack;
                vertices[8].normal = normLeft;
                vertices[8].uv = new Vector2(0.0f, 0.0f);
                vertices[9].position = leftBottomBack;
                vertices[9].normal = normLeft;
                vertices[9].uv = new Vector2(0.0f, 1.0f);
                vertices[10].position = leftBottomFront;
                vertices[10].normal = normLeft;
                vertices[10].uv = new Vector2(1.0f, 1.0f);
                vertices[11].position = leftTopFront;
                vertices[11].normal = normLeft;
                vertices[11].uv = new Vector2(1.0f, 0.0f);
            }
            {
                // right
                normRight = rightBottomFront - rightBottomBack;
                // Gives +X for the right face.
                normRight = normRight.Cross(rightTopBack - rightBottomBack).Normalize();
                vertices[12].position = rightTopBack;
                vertices[12].normal = normRight;
                vertices[12].uv = new Vector2(1.0f, 0.0f);
                vertices[13].position = rightTopFront;
                vertices[13].normal = normRight;
                vertices[13].uv = new Vector2(0.0f, 0.0f);
                vertices[14].position = rightBottomFront;
                vertices[14].normal = normRight;
                vertices[14].uv = new Vector2(0.0f, 1.0f);
                vertices[15].position = rightBottomBack;
                vertices[15].normal = normRight;
                vertices[15].uv = new Vector2(1.0f, 1.0f);
            }
            {
                // top
                normTop = leftTopBack - leftTopFront;
                // Gives +Y for the top face.
                normTop = normTop.Cross(rightTopFront - leftTopFront).Normalize();
                vertices[16].position = leftTopFront;
                vertices[16].normal = normTop;
                vertices[16].uv = new Vector2(0.0f, 1.0f);
                vertices[17].position = rightTopFront;
                vertices[17].normal = normTop;
                vertices[17].uv = new Vector2(1.0f, 1.0f);
                vertices[18].position = rightTopBack;
                vertices[18].normal = normTop;
                vertices[18].uv = new Vector2(1.0f, 0.0f);
                vertices[19].position = leftTopBack;
                vertices[19].normal = normTop;
                vertices[19].uv = new Vector2(0.0f, 0.0f);
            }
            {
                // bottom
                normBottom = rightBottomFront - leftBottomFront;
                // Gives -Y for the bottom face.
                normBottom = normBottom.Cross(leftBottomBack - leftBottomFront).Normalize();
                vertices[20].position = leftBottomFront;
                vertices[20].normal = normBottom;
                vertices[20].uv = new Vector2(0.0f, 0.0f);
                vertices[21].position = leftBottomBack;
                vertices[21].normal = normBottom;
                vertices[21].uv = new Vector2(0.0f, 1.0f);
                vertices[22].position = rightBottomBack;
                vertices[22].normal = normBottom;
                vertices[22].uv = new Vector2(1.0f, 1.0f);
                vertices[23].position = rightBottomFront;
                vertices[23].normal = normBottom;
                vertices[23].uv = new Vector2(1.0f, 0.0f);
            }
            // 36 indices: 2 triangles for each face
            ushort[] indices = new ushort[36];
            // Face k uses vertices 4k to 4k+3 as triangles (0,1,2) and (0,2,3). The corner order
            // in every face makes (v1 - v0) cross (v2 - v0) point against the outward normal. All
            // six faces follow this rule, so culling treats them alike.
            indices[0] = 0; indices[1] = 1; indices[2] = 2; indices[3] = 0; indices[4] = 2; indices[5] = 3;
            indices[6] = 4; indices[7] = 5; indices[8] = 6; indices[9] = 4; indices[10] = 6; indices[11] = 7;
            indices[12] = 8; indices[13] = 9; indices[14] = 10; indices[15] = 8; indices[16] = 10; indices[17] = 11;
            indices[18] = 12; indices[19] = 13; indices[20] = 14; indices[21] = 12; indices[22] = 14; indices[23] = 15;
            indices[24] = 16; indices[25] = 17; indices[26] = 18; indices[27] = 16; indices[28] = 18; indices[29] = 19;
            indices[30] = 20; indices[31] = 21; indices[32] = 22; indices[33] = 20; indices[34] = 22; indices[35] = 23;

            return new Geometry<VertexPositionNormalUV>(device, vertices, indices);
        }

        /// <summary>
        /// Generate a box geometry.
        /// </summary>
        /// <param name="device">GraphicsDevice to create the geometry with.</param>
        /// <param name="left">The X offset of both sides.</param>
        /// <param name="right">The X offset of both sides.</param>
        /// <param name="top">The Y offset of both sides.</param>
        /// <param name="bottom">The Y offset of both sides.</param>
        /// <param name="front">The Z offset of both sides.</param>
        /// <param name="back">The Z offset of both sides.</param>
        /// <returns>A box geometry.</returns>
        static public Geometry<VertexPositionNormalUV> Box(
            Microsoft.Xna.Framework.Graphics.GraphicsDevice device,
            Single left, Single right, Single top, Single bottom, Single front, Single back)
        {
            // Sorting each pair keeps the corner names, and so the normals, correct in whatever
            // order the values arrive. For example, top -1 and bottom 1 become top 1 and bottom
            // -1.
            if (right < left) { Swap(ref right, ref left); }
            if (top < bottom) { Swap(ref top, ref bottom); }
            if (back < front) { Swap(ref back, ref front); }

            // Front takes the smaller Z and back the larger.
            return Box(device,
                new Vector3(left, top, front), new Vector3(right, top, front), new Vector3(left, bottom, front), new Vector3(right, bottom, front),
                new Vector3(left, top, back), new Vector3(right, top, back), new Vector3(left, bottom, back), new Vector3(right, bottom, back));
        }

        /// <summary>
        /// Generate a frustum geometry.
        /// </summary>
        /// <param name="device">GraphicsDevice to create the geometry with.</param>
        /// <param name="left">The X offset of the left end of the front rectangle.</param>
        /// <param name="right">The X offset of the right end of the front rectangle.</param>
        /// <param name="top">The Y offset of the top end of the front rectangle.</param>
        /// <param name="bottom">The Y offset of the bottom end of the fron t rectangle.</param>
        /// <param name="front">The Z offset of the front rectangle.</param>
        /// <param name="back">The Z offset of the back rectangle.</param>
        /// <returns>A frustum geometry.</returns>
        static public Geometry<VertexPositionNormalUV> Frustum(
            Microsoft.Xna.Framework.Graphics.GraphicsDevice device,
            Single left, Single right, Single bottom, Single top, Single front, Single back)
        {
            // Arguments reach Matrix4x4.Frustum as left, right, bottom, top, while Box takes top
            // before bottom.
            return Frustum(device, new Vault.Frustum(Matrix4x4.Frustum(left, right, bottom, top, front, back)));
        }

        /// <summary>
        /// Generate a frustum geometry.
        /// </summary>
        /// <param name="device">GraphicsDevice to create the geometry with.</param>
        /// <param name="frustum">The frustum to generate the geometry from.</param>
        /// <returns>A frustum geometry.</returns>
        static public Geometry<VertexPositionNormalUV> Frustum(
            Microsoft.Xna.Framework.Graphics.GraphicsDevice device,
            Vault.Frustum frustum)
        {
            // Each corner is where the line shared by two planes meets a third plane; for example,
            // left and near, then top.
            Vector3 leftTopFront = Intersect(frustum.Left.Intersect(frustum.Near), frustum.Top);
            Vector3 leftBottomFront = Intersect(frustum.Left.Intersect(frustum.Near), frustum.Bottom);
            Vector3 rightTopFront = Intersect(frustum.Right.Intersect(frustum.Near), frustum.Top);
            Vector3 rightBottomFront = Intersect(frustum.Right.Intersect(frustum.Near), frustum.Bottom);
            Vector3 leftTopBack = Intersect(frustum.Left.Intersect(frustum.Far), frustum.Top);
            Vector3 leftBottomBack = Intersect(frustum.Left.Intersect(frustum.Far), frustum.Bottom);
            Vector3 rightTopBack = Intersect(frustum.Right.Intersect(frustum.Far), frustum.Top);
            Vector3 rightBottomBack = Intersect(frustum.Right.Intersect(frustum.Far), frustum.Bottom);

            return Box(device, leftTopFront, rightTopFront, leftBottomFront, rightBottomFront, leftTopBack, rightTopBack, leftBottomBack, rightBottomBack);
        }

        /// <summary>
        /// Generate a sphere geometry.
        /// </summary>
        /// <param name="device">GraphicsDevice to create the geometry with.</param>
        /// <param name="radius">Radius of the sphere.</param>
        /// <param name="segments">Count of segments by each axe on the sphere. Minimum is 4.</param>
        /// <returns>A sphere geometry.</returns>
        static public Geometry<VertexPositionNormalUV> Sphere(
            Microsoft.Xna.Framework.Graphics.GraphicsDevice device,
            Single radius, Int32 segments)
        {
            // Fewer than 4 segments are raised to 4.
            segments = Vault.Math.Max(segments, 4);

            Int32 numstacks = segments / 2;
            // Forces numstacks to be odd. Segments 8 gives 4, then 5; segments 6 gives 3, which
            // stays. With an odd count the middle ring lands on the equator.
            numstacks += (numstacks + 1) % 2;

            // Each pole gets one vertex per segment so each can carry its own u. The numstacks - 2
            // rings hold segments + 1 vertices each, the last repeating the first at u = 1 for the
            // seam. Segments 8 and numstacks 5 give 16 + 3 * 9 = 43.
            Int32 numVertices = segments * 2 + (numstacks - 2) * (segments + 1);
            VertexPositionNormalUV[] vertices = new VertexPositionNormalUV[numVertices];

            Int32 index = 0;

            for (Int32 i = 0; i < segments; ++ i)
            {
                vertices[index].position = new Vector3(0.0f, radius, 0.0f);
                vertices[index].normal = new Vector3(0.0f, 1.0f, 0.0f);
                // u sits in the middle of each segment; for example, 0.0625 for i = 0 of 8.
                vertices[index].uv = new Vector2((i + 0.5f) / segments, 0.0f);
                ++ index;
            }

            Int32 cur = 1;
            // numslice counts down from numstacks / 2 - 1, so rings run from top to bottom. For
            // numstacks 5 the latitudes are 36, 0 and -36 degrees, giving y = 0.588, 0 and -0.588
            // times the radius.
            Int32 numslice = numstacks / 2 - 1;
            while (cur < numstacks - 1)
            {
                Single delta = (Single)numslice * (Single)System.Math.PI / (Single)numstacks;

                Single y = Vault.Math.Sin(delta);
                Single r = Vault.Math.Cos(delta);

                // v runs from 0 at the top pole to 1 at the bottom; ring 1 of numstacks 5 gets
                // 0.25.
                Single v = (Single)cur / (Single)(numstacks - 1);

                for (Int32 i = 0; i <= segments; ++ i)
                {

                    // i % segments puts the last vertex of the ring on the first, so the seam has
                    // two vertices with u of 0 and 1.
                    Single theta = (Single)(i % segments) * (Single)System.Math.PI * 2.0f / (Single)segments;
                    Single x = Vault.Math.Cos(theta);
                    Single z = Vault.Math.Sin(theta);

                    vertices[index].position = new Vector3(x * r, y, z * r) * radius;
                    vertices[index].normal = vertices[index].position.Normalize();
                    vertices[index].uv = new Vector2((Single)i / (Single)segments, v);
                    ++ index;
                }

                ++ cur;
                -- numslice;
            }

            for (Int32 i = 0; i < segments; ++ i)
            {
                vertices[index].position = new Vector3(0.0f, -radius, 0.0f);
                vertices[index].normal = new Vector3(0.0f, -1.0f, 0.0f);
                vertices[index].uv = new Vector2((i + 0.5f) / segments, 1.0f);
                ++ index;
            }

            // 1st: (numsegments + (numstacks - 2 - 1) * numsegments) * 3
            // 2nd: (numsegments + (numstacks - 2 - 1) * numsegments) * 3
            // --> 2 * (numsegments + (numstacks - 3) * numsegments) * 3
            Int32 numIndices = (2 * segments + (numstacks - 3) * (2 * segments)) * 3;

            // Segments 8 and numstacks 5 give (16 + 2 * 16) * 3 = 144 indices. Indices are ushort,
            // so numVertices must stay within 65536.
            ushort[] indices = new ushort[numIndices];

            index = 0;

            // The top cap joins pole copy i with ring vertices i and i + 1, since the first ring
            // starts at index segments. Every triangle here follows Box's rule: (v1 - v0) cross
            // (v2 - v0) points into the sphere.
            for (Int32 i = 0; i < segments; ++ i)
            {
                indices[index++] = (ushort)i;
                indices[index++] = (ushort)(segments + i);
                indices[index++] = (ushort)(segments + i + 1);
            }

            // numstacks - 3 bands join the numstacks - 2 rings. a1 is the first vertex of ring a,
            // and the next ring starts segments + 1 later.
            for (Int32 a = 0; a < numstacks - 3; ++ a)
            {
                Int32 a1 = segments + (segments + 1) * a;
                for (Int32 b = 0; b < segments; ++ b)
                {
                    Int32 b1 = b + 1;
                    indices[index++] = (ushort)(a1 + b);
                    indices[index++] = (ushort)(a1 + b1 + (segments + 1));
                    indices[index++] = (ushort)(a1 + b1);
                    indices[index++] = (ushort)(a1 + b);
                    indices[index++] = (ushort)(a1 + b + (segments + 1));
                    indices[index++] = (ushort)(a1 + b1 + (segments + 1));
                }
            }

            // The last vertex is a copy of the bottom pole. The bottom cap is indexed backward
            // from it: pole copies from the end, then the last ring from its seam vertex down to
            // its first.
            Int32 topOffset = numVertices - 1;

            for (Int32 i = 0; i < segments; ++ i)
            {
                indices[index++] = (ushort)(topOffset - i);
                indices[index++] = (ushort)(topOffset - (segments + i));
                indices[index++] = (ushort)(topOffset - (segments + i + 1));
            }

            return new Geometry<VertexPositionNormalUV>(device, vertices, indices);
        }

        /// <summary>
        /// Generate a cylinder geometry.
        /// </summary>
        /// <param name="device">GraphicsDevice to create the geometry with.</param>
        /// <param name="radius">Radius of top and bottom of cylinder.</param>
        /// <param name="height">Height of cylinder.</param>
        /// <param name="sides">Number of sides around circle of cylinder. Minimum is 3.</param>
        /// <param name="segments">Number of segments of the height of cylinder. Minimum is one.</param>
        /// <returns>A cylinder geometry.</returns>
        static public Geometry<VertexPositionNormalUV> Cylinder(
            Microsoft.Xna.Framework.Graphics.GraphicsDevice device,
            Single radius, Single height, Int32 sides, Int32 segments)
        {
            // At least 3 sides and 1 segment.
            sides = Vault.Math.Max(3, sides);
            segments = Vault.Math.Max(1, segments);

            // Layout is bottom center, bottom rim, segments + 1 side rows, top rim, then top
            // center. Each rim and row holds sides + 1 vertices, with the seam repeated. Sides 4
            // and segments 1 give 5 * 4 + 2 = 22.
            Int32 numVertices = (sides + 1) * (segments + 2 + 1) + 2;

            VertexPositionNormalUV[] vertices = new VertexPositionNormalUV[numVertices];

            vertices[0].position = new Vector3(0.0f, 0.0f, 0.0f);
            vertices[0].normal = new Vector3(0.0f, -1.0f, 0.0f);
            vertices[0].uv = new Vector2(0.0f, 0.0f);

            {
                for (Int32 i = 0; i <= sides; ++ i)
                {
                    // i % sides puts the last rim vertex on the first.
                    Single theta = (Single)System.Math.PI * 2.0f * (i % sides) / sides;

                    vertices[i + 1].position = new Vector3(Vault.Math.Cos(theta) * radius, 0.0f, Vault.Math.Sin(theta) * radius);
                    vertices[i + 1].normal = new Vector3(0.0f, -1.0f, 0.0f);
                    vertices[i + 1].uv = new Vector2((Single)i / (Single)sides, 1.0f);
                }
            }

            {
                for (Int32 i = 0; i <= segments; ++ i)
                {
                    // Row i starts after the center and i + 1 earlier rows. It copies the bottom
                    // rim's x and z at a height of i / segments times height.
                    Int32 offset = (i + 1) * (sides + 1) + 1;
                    Single y = ((Single)i / (Single)segments) * height;

                    for (Int32 j = 0; j <= sides; ++ j)
                    {
                        vertices[offset + j].position = new Vector3(vertices[j + 1].position.x, y, vertices[j + 1].position.z);
                        // The radial normal comes from the rim position; a radius of 0 hands
                        // Normalize a zero vector.
                        vertices[offset + j].normal = new Vector3(vertices[j + 1].position.x, 0.0f, vertices[j + 1].position.z).Normalize();
                        // v runs from 1 at the bottom row to 0 at the top.
                        vertices[offset + j].uv = new Vector2(vertices[j + 1].uv.x, 1.0f - (Single)i / (Single)segments);
                    }
                }
            }

            {
                Int32 offset = 1 + (sides + 1) * (segments + 2);

                for (Int32 i = 0; i <= sides; ++ i)
                {
                    Single theta = (Single)System.Math.PI * 2.0f * (i % sides) / sides;

                    vertices[offset + i].position = new Vector3(Vault.Math.Cos(theta) * radius, height, Vault.Math.Sin(theta) * radius);
                    vertices[offset + i].normal = new Vector3(0.0f, 1.0f, 0.0f);
                    // The top rim derives u and v from the circle's position, unlike the bottom
                    // rim, which uses i / sides and v = 1.
                    vertices[offset + i].uv = new Vector2((Vault.Math.Cos(theta) + 1.0f) / 2.0f, (Vault.Math.Sin(theta) + 1.0f) / 2.0f);
                }
            }

            vertices[numVertices - 1].position = new Vector3(0.0f, height, 0.0f);
            vertices[numVertices - 1].normal = new Vector3(0.0f, 1.0f, 0.0f);
            vertices[numVertices - 1].uv = new Vector2(0.0f, 0.0f);

            // Two caps of sides triangles each, plus two triangles per side per segment. Sides 4
            // and segments 1 give 24 + 24 = 48.
            Int32 numIndices = 2 * (3 * sides) + 3 * (2 * sides * segments);
            ushort[] indices = new ushort[numIndices];

            Int32 index = 0;

            {
                // A fan around vertex 0. As in Box, each triangle's (v1 - v0) cross (v2 - v0)
                // points into the solid, and the top fan walks its rim the opposite way to keep
                // that.
                for (Int32 i = 0; i < sides; ++ i)
                {
                    indices[index++] = 0;
                    indices[index++] = (ushort)(i + 2);
                    indices[index++] = (ushort)(i + 1);
                }
            }
            {
                for (Int32 i = 0; i < segments; ++ i)
                {
                    // Joins side row i + 1 to the row above it. The bottom rim, row 0, serves only
                    // the cap, since its normals point down.
                    Int32 offset = 1 + (sides + 1) * (i + 1);

                    for (Int32 j = 0; j < sides; ++ j)
                    {
                        indices[index++] = (ushort)(offset + j);
                        indices[index++] = (ushort)(offset + j + 1);
                        indices[index++] = (ushort)(offset + j + (sides + 1));
                        indices[index++] = (ushort)(offset + j + 1);
                        indices[index++] = (ushort)(offset + j + 1 + (sides + 1));
                        indices[index++] = (ushort)(offset + j + (sides + 1));
                    }
                }
            }
            {
                Int32 offset = 1 + (sides + 1) * (segments + 2);

                for (Int32 i = 0; i < sides; ++ i)
                {
                    indices[index++] = (ushort)(numVertices - 1);
                    indices[index++] = (ushort)(offset + i);
                    indices[index++] = (ushort)(offset + i + 1);
                }
            }

            return new Geometry<VertexPositionNormalUV>(device, vertices, indices);
        }

        static private void Swap<T>(ref T x, ref T y)
        {
            T temp = x;

            x = y;
            y = temp;
        }

        static private Vector3 Intersect(Vault.Line line, Vault.Plane plane)
        {
            // The point lies distance times direction from line.point. For example, point (0,0,0),
            // direction (0,0,1) and distance 5 give (0,0,5).
            float distance = plane.Intersect(line);

            return line.point + distance * line.direction;
        }
    }
}
