/*
 * Wraps four gamepads and the keyboard behind one object addressed by player index 0 to 3, where
 * index i drives the pad created with number i + 1. Update must be called once per frame to poll
 * every device and advance vibration. The left-stick press methods turn analog stick movement into
 * one-shot presses for menu navigation by latching a flag per direction until the stick comes back
 * near its center.
 */
#region Using Statements
using Microsoft.Xna.Framework.Input;

using Vault;
#endregion

namespace SandWars
{
    public class Input
    {
        #region Fields

        private Vault.Input.Gamepad[] gamepads;
        private Vault.Input.Keyboard keyboard;
        /// <summary>
        /// One latch flag per Direction value, indexed by the enum's integer value; the flags are
        /// shared by all player indices, not kept per pad.
        /// </summary>
        private bool[] pressed = new bool[4];

        #endregion
        #region Construction

        /// <summary>
        /// Construct
        /// </summary>
        public Input()
        {
            this.gamepads = new Vault.Input.Gamepad[4];
            this.keyboard = new Vault.Input.Keyboard();

            // Each pad and the keyboard is polled once here, before the first per-frame Update.
            for (int i = 0; i < 4; ++i)
            {
                gamepads[i] = new Vault.Input.Gamepad(i + 1);
                this.gamepads[i].Update();
            }

            this.keyboard.Update();
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Keyboard down.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool Down(Keys key)
        {
            return this.keyboard.Down(key);
        }

        /// <summary>
        /// Keyboard pressed.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool Pressed(Keys key)
        {
            return this.keyboard.Pressed(key);
        }

        /// <summary>
        /// Keyboard released.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool Released(Keys key)
        {
            return this.keyboard.Released(key);
        }

        /// <summary>
        /// Set vibration.
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="forceLeft"></param>
        /// <param name="forceRight"></param>
        public void SetVibration(int playerIndex, float forceLeft, float forceRight)
        {
            // playerIndex must be 0 to 3; any other value is outside the gamepads array and
            // throws.
            this.gamepads[playerIndex].SetVibration(forceLeft, forceRight);
        }

        /// <summary>
        /// Gamepad down.
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="button"></param>
        /// <returns></returns>
        public bool Down(int playerIndex, Buttons button)
        {
            return this.gamepads[playerIndex].Down(button);
        }

        /// <summary>
        /// Gamepad pressed.
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="button"></param>
        /// <returns></returns>
        public bool Pressed(int playerIndex, Buttons button)
        {
            return this.gamepads[playerIndex].Pressed(button);
        }

        /// <summary>
        /// Gamepad released.
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="button"></param>
        /// <returns></returns>
        public bool Released(int playerIndex, Buttons button)
        {
            return this.gamepads[playerIndex].Released(button);
        }

        public bool IsConnected(int playerIndex)
        {
            return this.gamepads[playerIndex].IsConnected();
        }

        public Vector2 LeftAnalogValue(int playerIndex)
        {
            return this.gamepads[playerIndex].LeftAnalog();
        }

        public Vector2 RightAnalogValue(int playerIndex)
        {
            return this.gamepads[playerIndex].RightAnalog();
        }

        public bool ControllerConnected(int playerIndex)
        {
            return this.gamepads[playerIndex].IsConnected();
        }

        /// <summary>
        /// Returns true only on the first call where the stick is pushed below -0.5 on y; later
        /// calls return false until the stick's length drops below 0.01, which clears the latch.
        /// Example: y at -0.7 gives true, then false while held, and true again only after the
        /// stick has been released.
        /// </summary>
        public bool LeftAnalogDownPress(int playerIndex)
        {
            Vector2 press = this.gamepads[playerIndex].LeftAnalog();
            if (press.y < -0.5f && !pressed[(int)Direction.Down])
            {
                pressed[(int)Direction.Down] = true;
                return true;
            }
            else if (press.Norm() < 0.01f)
            {
                pressed[(int)Direction.Down] = false;
            }
            return false;
        }
        /// <summary>
        /// Same latch pattern as LeftAnalogDownPress, firing once for y above 0.5 and clearing when
        /// the stick's length is under 0.2.
        /// </summary>
        public bool LeftAnalogUpPress(int playerIndex)
        {
            Vector2 press =  this.gamepads[playerIndex].LeftAnalog();
            if (press.y > 0.5f && !pressed[(int)Direction.Up])
            {
                pressed[(int)Direction.Up] = true;
                return true;
            }
            else if (press.Norm() < 0.2f)
            {
                pressed[(int)Direction.Up] = false;
            }
            return false;
        }
        /// <summary>
        /// Fires once for x above 0.5, with the same latch and 0.2 release rule.
        /// </summary>
        public bool LeftAnalogRightPress(int playerIndex)
        {
            Vector2 press = this.gamepads[playerIndex].LeftAnalog();
            if (press.x > 0.5f && !pressed[(int)Direction.Right])
            {
                pressed[(int)Direction.Right] = true;
                return true;
            }
            else if (press.Norm() < 0.2f)
            {
                pressed[(int)Direction.Right] = false;
            }
            return false;
        }
        /// <summary>
        /// Fires once for x below -0.5, with the same latch and 0.2 release rule.
        /// </summary>
        public bool LeftAnalogLeftPress(int playerIndex)
        {
            Vector2 press = this.gamepads[playerIndex].LeftAnalog();
            if (press.x < -0.5f && !pressed[(int)Direction.Left])
            {
                pressed[(int)Direction.Left] = true;
                return true;
            }
            else if (press.Norm() < 0.2f)
            {
                pressed[(int)Direction.Left] = false;
            }
            return false;
        }
        public bool LeftAnalogPress(Buttons button, int playerIndex)
        {
            return this.gamepads[playerIndex].LeftAnalog(button);
        }

        /// <summary>
        /// Update and update gamepad/keyboard.
        /// </summary>
        public void Update(float elapsed)
        {
            // Every pad is polled whether connected or not, and vibration timing is advanced by
            // elapsed.
            for (int i = 0; i < 4; ++i)
            {
                this.gamepads[i].Update();
                this.gamepads[i].UpdateVibration(elapsed);
            }
            this.keyboard.Update();
        }
        #endregion
        #region Gamepad Settings

        /// <summary>
        /// Simple direction identifier.
        /// </summary>
        private enum Direction
        {
            /// <summary>
            /// Values 0 to 3 index the pressed array, so the number of members here and that
            /// array's length of 4 must match.
            /// </summary>
            Left,
            Right,
            Up,
            Down,
        }

        #endregion
    }
}
