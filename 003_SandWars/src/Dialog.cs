using Vault;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;


/* This class is the base for all dialogs.
 */
namespace SandWars
{
    public abstract class Dialog
    {
        /// <summary>
        /// The result a dialog hands back to its caller each frame.
        /// </summary>
        public enum ReturnStates
        {
            ToGame,
            Idle,
            Quit,
            /// <summary>
            /// Count is the number of real states, not a state.
            /// </summary>
            Count,
        }


        public Microsoft.Xna.Framework.Rectangle Destination { get; set; }
        public Vault.Vector4 Color { get; set; }

        public Dialog()
        {
        }

        /// <summary>
        /// These are dialog functions that need to be set in the inherited
        /// classes.
        /// </summary>
        /// <returns></returns>
        public abstract Dialog.ReturnStates Update();
        /// <summary>
        /// Draw is called separately from Update and must not change state.
        /// </summary>
        public abstract void Draw();
    }
}
