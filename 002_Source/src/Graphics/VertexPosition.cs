/*
 * Defines three sequentially laid-out vertex structs: position only, position with normal, and
 * position, normal and texture coordinate. Each reports its stride as its float count times four
 * bytes. Each lists its elements at offsets that sum the fields before them, so Geometry can build
 * a matching declaration.
 */
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Graphics;
using Vault;
using V2 = Microsoft.Xna.Framework.Vector2;
using V3 = Microsoft.Xna.Framework.Vector3;
using V4 = Microsoft.Xna.Framework.Vector4;
using M = Microsoft.Xna.Framework.Matrix;
using C = Microsoft.Xna.Framework.Color;

namespace DalbeNo.Graphics
{
    /// <summary>
    /// Sequential layout keeps the fields in declaration order in memory, and the element offsets
    /// depend on that order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VertexPosition : Vertex
    {
        public Vector3 position;

        public Vector3 Position()
        {
            return position;
        }

        public int Size()
        {
            // Three floats, 12 bytes.
            return sizeof(float) * 3;
        }

        public VertexElement[] Elements()
        {
            return new[]
            {
                new VertexElement(0, VertexElementFormat.Vector3, 
                    VertexElementUsage.Position, 0)
            };
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VertexPositionNormal : Vertex
    {
        public Vector3 position;
        public Vector3 normal;

        public Vector3 Position() 
        { 
            return position; 
        }

        public int Size()
        {
            // Six floats, 24 bytes; the normal starts at byte 12.
            return sizeof(float) * 3 + sizeof(float) * 3;
        }

        public VertexElement[] Elements()
        {
            return new[]
            {
                new VertexElement(0, VertexElementFormat.Vector3, 
                    VertexElementUsage.Position, 0),

                new VertexElement(sizeof(float) * 3, VertexElementFormat.Vector3,
                    VertexElementUsage.Normal, 0)
            };
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VertexPositionNormalUV : Vertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector2 uv;

        public Vector3 Position() 
        { 
            return position; 
        }

        public int Size()
        {
            // Eight floats, 32 bytes; the uv starts at byte 24 after position and normal.
            return sizeof(float) * 3 + sizeof(float) * 3 + sizeof(float) * 2;
        }

        public VertexElement[] Elements()
        {
            return new[]
            {
                new VertexElement(0, VertexElementFormat.Vector3, 
                    VertexElementUsage.Position, 0),

                new VertexElement(sizeof(float) * 3, VertexElementFormat.Vector3,
                    VertexElementUsage.Normal, 0),

                new VertexElement(sizeof(float) * 3 + sizeof(float) * 3, VertexElementFormat.Vector2,
                    VertexElementUsage.TextureCoordinate, 0)
            };
        }
    }
}
