/*
 * A 2D line given by a start point and a direction vector.
 */
namespace Vault.Sheet
{
    public struct Line
    {
        public Vector2 start;
        public Vector2 direction;

        public Line(Vector2 start, Vector2 direction)
        {
            this.start = start;
            this.direction = direction;
        }
    }
}
