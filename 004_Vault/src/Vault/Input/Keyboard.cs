/*
 * Tracks the keyboard across two polls so callers can tell held keys from edges. Update shifts the
 * current snapshot to previous and reads a new one, and Pressed and Released compare the two
 * snapshots.
 */
using Microsoft.Xna.Framework.Input;

namespace Vault.Input
{
    public class Keyboard
    {
        private KeyboardState current;
        private KeyboardState previous;

        public Keyboard()
        {
            Update();
            // Copying the first snapshot into previous means a key already held at construction
            // does not report Pressed on the first query.
            previous = current;
        }

        public void Update() 
        {
            previous = current;
            current = Microsoft.Xna.Framework.Input.Keyboard.GetState();
        }

        public bool Up(Keys key)
        {
            return current.IsKeyUp(key);
        }

        public bool Down(Keys key)
        {
            return current.IsKeyDown(key);
        }

        public bool Pressed(Keys key)
        {
            return current.IsKeyDown(key) && !previous.IsKeyDown(key);
        }

        public bool Released(Keys key)
        {
            return current.IsKeyUp(key) && previous.IsKeyDown(key);
        }
    }
}
