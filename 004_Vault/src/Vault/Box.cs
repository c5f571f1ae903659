namespace Vault
{
    /// <summary>
    /// Box around its centre, radii being its half extents along x, y and z.
    /// </summary>
    public struct Box
    {
        /// <summary>
        /// Half extents: a component of 2 means 4 across.
        /// </summary>
        public Vector3 radii;

        public Box(Vector3 radii)
        {
            this.radii = radii;
        }
    }
}
