/*
 * Base for cameras: subclasses fill View and Projection in Update and may override CameraSwitch.
 */
namespace SandWars
{
    using Vault;

    public abstract class CameraImplementation
    {
        public Matrix4x4 View; 
        public Matrix4x4 Projection;

        public abstract void Update(float elapsed);

        public virtual void CameraSwitch(Vector3 previousPosition)
        { }
    }
}
