namespace Vault
{
    /// <summary>
    /// 3D line through point along direction (Vault.Sheet.Line is the 2D one).
    /// </summary>
    public struct Line
    {
        public Vector3 point;
        /// <summary>
        /// Stored as given. It is not normalized here.
        /// </summary>
        public Vector3 direction;

        public Line(Vector3 point, Vector3 direction)
        {
            this.point = point;
            this.direction = direction;
        }
    }
}
