/*
 * Binds a range of a Geometry buffer to a Material for drawing. Also defines the material type and
 * an axis-aligned box built from min and max corners. Several meshes can share one Geometry with
 * different index ranges; the two-argument constructor covers the whole buffer.
 */
namespace DalbeNo.Graphics
{
    using Vault.Render;

    public class Mesh<V> : Vault.Render.Mesh where V : struct, Vertex
    {
        public Geometry<V> geometry;
        public Material material;
        public int startIndex, indexCount, minVertex, vertexCount;

        public Mesh(Geometry<V> geometry, Material material,
            int startIndex, int indexCount,
            int minVertex, int vertexCount)
        {
            this.geometry = geometry;
            this.material = material;
            this.startIndex = startIndex;
            this.indexCount = indexCount;
            this.minVertex = minVertex;
            this.vertexCount = vertexCount;
        }

        public Mesh(Geometry<V> geometry, Material material) :
            this(geometry, material,
            0, geometry.indexCount,
            0, geometry.vertexCount) { }

        public virtual void Draw()
        {
            geometry.Draw(startIndex, indexCount, minVertex, vertexCount);
        }

        public int GetMaterial()
        {
            return material.index;
        }

        public Parameters GetParameters()
        {
            return material.parameters;
        }
    }

    public class Material
    {
        public int index;
        public Parameters parameters = new Parameters();

        /// <summary>
        /// Copies parameters through the Parameters constructor, so the clone gets its own
        /// Parameters object.
        /// </summary>
        public Material Clone()
        {
            return new Material
            {
                index = index,
                parameters = new Parameters(parameters)
            };
        }
    }

    public struct AxisAlignedBox
    {
        public Vault.Vector3 center;
        public Vault.Box box;

        /// <summary>
        /// Stores half-extents and a centre. Example: min (0,0,0) and max (4,2,6) give radii
        /// (2,1,3) and centre (2,1,3).
        /// </summary>
        public static AxisAlignedBox MinMax(Vault.Vector3 min, Vault.Vector3 max)
        {
            var box = new AxisAlignedBox();

            box.box.radii = (max - min) / 2.0f;
            box.center = min + box.box.radii;

            return box;
        }
    }
}
