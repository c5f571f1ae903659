using System;

namespace Vault
{
    /// <summary>
    /// 2D Axis-Aligned Bounding Box.
    /// </summary>
    public class AABB
    {
        private int halfWidth, halfHeight;
        private float alpha;

        /// <summary>
        /// Constructs a new AABB with the given attributes.
        /// </summary>
        /// <param name="x">The min x value of the AABB.</param>
        /// <param name="y">The min y value of the AABB.</param>
        /// <param name="width">The width of the AABB.</param>
        /// <param name="height">The height of the AABB.</param>
        public AABB(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            // Integer division rounds odd sizes down. Example: width 5 gives halfWidth 2.
            halfWidth = width / 2;
            halfHeight = height / 2;
            CalculateAlpha();
        }        

        /// <summary>
        /// Gets the min x value of the AABB.
        /// </summary>
        public int X { get; private set; }

        /// <summary>
        /// Gets the min y value of the AABB.
        /// </summary>
        public int Y { get; private set; }

        /// <summary>
        /// Gets the height of the AABB.
        /// </summary>
        public int Height { get; private set; }

        /// <summary>
        /// Gets the width of the AABB.
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// Internal method to calculate alpha, the angle between the horizontal ray passing
        /// through the center of the AABB, and the ray that also passes through the center
        /// of the AABB, but through the top right corner instead.
        /// </summary>
        private void CalculateAlpha()
        {
            // Height / 2 and Width / 2 are integer divisions. For positive sizes alpha lies in (0,
            // π/2). Example: a 4×2 box gives atan2(1, 2) ≈ 0.4636.
            alpha = Math.Atan2(Height / 2, Width / 2);
        }

        /// <summary>
        /// Gets the radius of the AABB at the given angle.
        /// </summary>
        /// <param name="theta">The angle from the center of the AABB.</param>
        /// <returns>The radius of the AABB.</returns>
        public float GetRadius(float theta)
        {
            // theta must lie in [0, 2π). The four branches pick the right, top, left and bottom
            // faces, and each divides the half-size by the cosine of theta's offset from that
            // face's normal. Example: a 4×2 box gives 2 at theta 0 and 1 at π/2.
            if (theta < alpha || theta >= (2.0 * Math.Pi) - alpha)
            {
                return (halfWidth) / (Math.Cos(theta));
            }
            else if (theta < Math.Pi - alpha)
            {
                return (halfHeight) / Math.Cos(theta - (Math.Pi / 2));
            }
            else if (theta < Math.Pi + alpha)
            {
                // Left face: theta in [π - α, π + α), so cos(theta - π) stays positive.
                return (halfWidth) / Math.Cos(theta - Math.Pi);
            }
            else
            {
                return (halfHeight) / Math.Cos(theta - ((3 * Math.Pi) / 2));
            }
        }

        /// <summary>
        /// Gets the next corner of the AABB based on the given angle.
        /// </summary>
        /// <param name="angle">The angle used to determine which corner to return.</param>
        public Vector2 FindClosestCorner(float angle)
        {
            // Picks the right edge for angles in the right half-plane. Angles exactly π/2 or 3π/2
            // pick the left edge. The angle is expected in [0, 2π).
            var x = (angle > ((3.0 * Math.Pi) / 2) || angle < ((Math.Pi) / 2.0)) ? X + Width : X;
            // Picks the top edge, Y + Height, for angles in [0, π] and the bottom edge otherwise.
            var y = (angle >= 0 && angle <= Math.Pi) ? Y + Height : Y;
            return new Vector2(x, y);
        }

        /// <summary>
        /// Checks if the given point is inside the box.
        /// </summary>
        public bool IsPointInsideBox(Vector2 point)
        {
            // The comparisons are strict, so a point lying on an edge counts as outside.
            if (point.x < X + Width && point.x > X &&
                point.y < Y + Height && point.y > Y)
            {
                return true;
            }

            return false;
        }
    }
}
