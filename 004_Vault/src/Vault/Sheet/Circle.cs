/*
 * Holds a single radius value, with no other state or behaviour.
 */
namespace Vault.Sheet
{
    public struct Circle
    {
        public float radius;

        public Circle(float radius)
        {
            this.radius = radius;
        }
    }
}
