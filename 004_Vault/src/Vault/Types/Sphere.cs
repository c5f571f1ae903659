/*
 * Holds a single radius value, with no other state or behaviour.
 */
namespace Vault
{
    public struct Sphere
    {
        public float radius;        

        public Sphere(float radius) 
        {
            this.radius = radius;
        }
    }
}
