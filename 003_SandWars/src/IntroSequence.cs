/*
 * Abstract contract for an intro: load, restart, unload, and a per-frame Update that returns a
 * flag.
 */
namespace SandWars
{
    public abstract class IntroSequence
    {
        public abstract bool Update(float elapsed);
        public abstract void Load();
        public abstract void Restart();
        public abstract void Unload();
    }
}
