using Microsoft.Xna.Framework.Input;

namespace Vault.Input
{
    public class Gamepad
    {
        private Microsoft.Xna.Framework.PlayerIndex player;
        private GamePadState current;
        private GamePadState previous;
        private bool vibrate;
        private float vibrateTimer = 0.5f;
        private const float VibrateTime = 0.5f;
        private float forceRight, forceLeft;

        public Gamepad(int player)
        {
            // Takes a 1-based player number, so 1 to 4 become PlayerIndex One to Four.
            this.player = (Microsoft.Xna.Framework.PlayerIndex)(player - 1);
            // Copying current into previous right after the first read means Pressed and Released
            // report no edge on the first frame.
            Update();
            previous = current;
        }

        public void Update() 
        {
            previous = current;
            // With GamePadDeadZone.None the stick values come back raw. Any dead zone has to be
            // applied by the caller.
            current = GamePad.GetState(player, GamePadDeadZone.None);
        }

        public bool IsConnected() 
        {
            return current.IsConnected;
        }

        /// <summary>
        /// Call once per frame with elapsed seconds. After SetVibration the motors run for about
        /// VibrateTime (0.5 s), then stop, and the timer resets for the next request.
        /// </summary>
        public void UpdateVibration(float elapsed) 
        {
            if (vibrate)
            {
                // SetVibration does not restart this timer, so a new request during a vibration
                // changes the forces but not the end time.
                vibrateTimer -= elapsed;

                if (vibrateTimer < 0)
                {
                    vibrate = false;
                    vibrateTimer = VibrateTime;
                    GamePad.SetVibration(player, 0f, 0f);
                }
                else
                {
                    // The forces are reapplied every frame while the vibration is active.
                    GamePad.SetVibration(player, forceLeft, forceRight);   
                }
            }
        }

        /// <summary>
        /// Only records the request. The motors change on the next UpdateVibration call.
        /// </summary>
        public void SetVibration(float forceLeft, float forceRight)
        {            
            this.vibrate = true;
            this.forceLeft = forceLeft;
            this.forceRight = forceRight;
        }

        /// <summary>
        /// Checks if a specific button is down
        /// </summary>
        /// <param name="button">The button to check the state of</param>
        /// <returns>Returns true if button is down, false if it is up</returns>
        public bool Down(Buttons button)
        {
            return current.IsButtonDown(button);
        }

        /// <summary>
        /// Checks if a specific button is up
        /// </summary>
        /// <param name="button">The button to check the state of</param>
        /// <returns>Returns true if button is up, false if it is down</returns>
        public bool Up(Buttons button)
        {
            return current.IsButtonUp(button);
        }

        /// <summary>
        /// Checks if a mapped analog stick direction has been pressed
        /// </summary>
        /// <param name="button">The button mapped to the analog stick direction</param>
        /// <returns>True if the direction has been pressed; false otherwise</returns>
        public bool LeftAnalog(Buttons button)
        {
            // Uses the same test as Pressed: true only on the update where the mapped direction
            // goes down.
            return current.IsButtonDown(button) && !previous.IsButtonDown(button);
        }

        /// <summary>
        /// Gets the state of the left analog stick
        /// </summary>
        /// <returns>The state of the left analog stick</returns>
        public Vector2 LeftAnalog()
        {
            // Each component is the raw stick value, from -1 to 1.
            return new Vector2(
                current.ThumbSticks.Left.X,
                current.ThumbSticks.Left.Y
                        );
        }

        /// <summary>
        /// Gets the state of the right analog stick
        /// </summary>
        /// <returns>The state of the right analog stick</returns>
        public Vector2 RightAnalog ()
        {
            return new Vector2(current.ThumbSticks.Right.X, current.ThumbSticks.Right.Y);
        }

        /// <summary>
        /// Tests if a specific button has just been pressed
        /// </summary>
        /// <param name="button">The button to check if it has been pressed</param>
        /// <returns>True if the specific button has just been pressed; false otherwise</returns>
        public bool Pressed(Buttons button)
        {
            // True for exactly one Update after the button goes down. Holding it returns false
            // afterwards.
            return current.IsButtonDown(button) && !previous.IsButtonDown(button);
        }

        /// <summary>
        /// Tests if a specific button has just been released
        /// </summary>
        /// <param name="button">The button to check if it has been released</param>
        /// <returns>True if the specific button has just been released; false otherwise</returns>
        public bool Released(Buttons button)
        {
            return !current.IsButtonDown(button) && previous.IsButtonDown(button);
        }

        public GamePadState State
        {
            get { return current; }
        }
        
        public GamePadState PreviousState
        {
            get { return previous; }
        }
    }
}
