/*
 * Defines a vertex holding position, normal, texture coordinate, tangent and binormal as tightly
 * packed floats. Size reports the byte stride and Elements gives each field's byte offset.
 * Geometry uses both to build the vertex declaration and fill the vertex buffer.
 */
using Vault;
using Vault.Scene;
using M = Microsoft.Xna.Framework.Matrix;
using V2 = Microsoft.Xna.Framework.Vector2;
using V3 = Microsoft.Xna.Framework.Vector3;
using V4 = Microsoft.Xna.Framework.Vector4;

namespace DalbeNo.Graphics
{
    public struct FbxVertex : Vertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector2 uv;
        public Vector3 tangent;
        public Vector3 binormal;

        public Vector3 Position() 
        { 
            return position; 
        }

        public int Size()
        {
            // 3 + 3 + 2 + 3 + 3 = 14 floats, which is 56 bytes per vertex.
            return sizeof(float) * 3 + sizeof(float) * 3 + sizeof(float) * 2 + sizeof(float) * 3 + sizeof(float) * 3;
        }

        public Microsoft.Xna.Framework.Graphics.VertexElement[] Elements()
        {
            // Each offset is the sum of the fields before it: position 0, normal 12, uv 24,
            // tangent 32, binormal 44. The offsets must match the field order above.
            return new[]
            {
                new Microsoft.Xna.Framework.Graphics.VertexElement(0, Microsoft.Xna.Framework.Graphics.VertexElementFormat.Vector3, 
                    Microsoft.Xna.Framework.Graphics.VertexElementUsage.Position, 0),

                new Microsoft.Xna.Framework.Graphics.VertexElement(sizeof(float) * 3, Microsoft.Xna.Framework.Graphics.VertexElementFormat.Vector3,
                    Microsoft.Xna.Framework.Graphics.VertexElementUsage.Normal, 0),

                new Microsoft.Xna.Framework.Graphics.VertexElement(sizeof(float) * 3 + sizeof(float) * 3, Microsoft.Xna.Framework.Graphics.VertexElementFormat.Vector2,
                    Microsoft.Xna.Framework.Graphics.VertexElementUsage.TextureCoordinate, 0),

                new Microsoft.Xna.Framework.Graphics.VertexElement(
                    sizeof(float) * 3 + sizeof(float) * 3 + sizeof(float) * 2, 
                    Microsoft.Xna.Framework.Graphics.VertexElementFormat.Vector3,
                    Microsoft.Xna.Framework.Graphics.VertexElementUsage.Tangent, 0),

                new Microsoft.Xna.Framework.Graphics.VertexElement(
                    sizeof(float) * 3 + sizeof(float) * 3 + sizeof(float) * 2 + sizeof(float) * 3, 
                    Microsoft.Xna.Framework.Graphics.VertexElementFormat.Vector3,
                    Microsoft.Xna.Framework.Graphics.VertexElementUsage.Binormal, 0)

            }; ;
        }
    }
}
