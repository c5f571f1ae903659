/*
 * A camera effect that does nothing: Reset is empty and Update always reports it finished.
 */
using Vault;

namespace SandWars
{
    public class CameraEffectWorm : CameraEffect
    {
        public void Reset()
        {

        }

        public bool Update(float elapsed, CameraImplementation implementation)
        {
            return false;
        }
    }
}
