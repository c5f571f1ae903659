/*
 * Gives the three-way result of an intersection test: outside, intersecting or inside.
 */
namespace Vault
{
    public enum IntersectResult
    {
        Outside,
        Intersecting,
        Inside
    }
}
