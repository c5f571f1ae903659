/*
 * Stores a tagged spawn box between min and max. Its x and y extents are precomputed as absolute
 * differences, so they are non-negative whichever corner is larger.
 */
using System;
using Vault;

namespace SandWars
{
    public class SpawnArea
    {
        public string Tag
        {
            get;
            private set;
        }
        internal float diffX;
        internal float diffY;
        internal Vector3 min;
        internal Vector3 max;
        public SpawnArea(Vector3 min, Vector3 max, string tag)
        {
            this.min = min;
            this.max = max;
            this.diffX = System.Math.Abs(max.x - min.x);
            this.diffY = System.Math.Abs(max.y - min.y);
            this.Tag = tag;
        }
    }
}
