/*
 * Per-frame update that takes elapsed time and returns a boolean.
 */
namespace SandWars
{
    public interface Ghost
    {
        bool Update(float elapsed);
    }
}
