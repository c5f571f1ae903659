/*
 * Tracks the mouse across two polls. Update shifts the current snapshot to previous and reads a
 * new one. The Absolute methods read the latest snapshot, and the Relative methods and the edge
 * tests compare it with the one before. Button queries go through IsDown, which maps the
 * MouseButton enum onto the matching MouseState field.
 */
using Microsoft.Xna.Framework.Input;

namespace Vault.Input
{
    public enum MouseButton
    {
        Left,
        Right,
        Middle,
        X1,
        X2
    }

    public class Mouse
    {
        private MouseState current;
        private MouseState previous;

        public Mouse()
        {
            Update();
            // Starting with previous equal to current makes every Relative value 0 and every
            // Pressed or Released test false until the next Update.
            previous = current;
        }

        public void Update()
        {
            previous = current;
            current = Microsoft.Xna.Framework.Input.Mouse.GetState();
        }

        public int AbsoluteX()
        {
            return current.X;
        }

        public int AbsoluteY()
        {
            return current.Y;
        }

        public int AbsoluteZ()
        {
            return current.ScrollWheelValue;
        }

        /// <summary>
        /// Gives the change since the previous Update; for example, X moving from 100 to 130 gives
        /// 30.
        /// </summary>
        public int RelativeX()
        {
            return current.X - previous.X;
        }

        public int RelativeY()
        {
            return current.Y - previous.Y;
        }

        /// <summary>
        /// The scroll wheel value is cumulative, so the difference between two polls gives the
        /// wheel movement between them.
        /// </summary>
        public int RelativeZ()
        {
            return current.ScrollWheelValue - previous.ScrollWheelValue;
        }

        public bool Down(MouseButton button)
        {
            return IsDown(button, current);
        }

        public bool Up(MouseButton button)
        {
            return !IsDown(button, current);
        }

        public bool Pressed(MouseButton button)
        {
            return IsDown(button, current) && !IsDown(button, previous);
        }

        public bool Released(MouseButton button)
        {
            return !IsDown(button, current) && IsDown(button, previous);
        }

        /// <summary>
        /// Any enum value outside the five cases reads as not pressed, so Up reports true for it.
        /// </summary>
        static bool IsDown(MouseButton button, MouseState state)
        {
            switch (button)
            {
                case MouseButton.Left: return state.LeftButton == ButtonState.Pressed;
                case MouseButton.Right: return state.RightButton == ButtonState.Pressed;
                case MouseButton.Middle: return state.MiddleButton == ButtonState.Pressed;
                case MouseButton.X1: return state.XButton1 == ButtonState.Pressed;
                case MouseButton.X2: return state.XButton2 == ButtonState.Pressed;
            }
            return false;
        }
    }
}
