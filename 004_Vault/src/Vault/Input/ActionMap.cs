/*
 * Routes gamepad input to callbacks. Each registered mapping pairs a player slot with an Axis
 * function, which reads one float from a Gamepad, and an Action that receives that float. Update
 * polls all four pads first and then runs every mapping in registration order, so all actions in
 * one call see state from the same poll.
 */
using System.Collections.Generic;

namespace Vault.Input
{
    public class ActionMap
    {
        public delegate void Action(float axis);
        public delegate float Axis(Gamepad gamepad);

        public static float X(Gamepad gamepad)
        {
            // Maps the X button to 1 when pressed and 0 otherwise, so a digital button fits the
            // float Axis signature.
            return gamepad.State.Buttons.X == Microsoft.Xna.Framework.Input.ButtonState.Pressed ? 1 : 0;
        }

        public static class LeftThumbStick
        {
            public static float X(Gamepad gamepad)
            {
                return gamepad.State.ThumbSticks.Left.X;
            }
        }

        /// <summary>
        /// The pads are built with 1 to 4, but mappings index this array from 0, so gamepads[0] is
        /// the pad constructed with 1.
        /// </summary>
        Gamepad[] gamepads = new Gamepad[] {
            new Gamepad(1),
            new Gamepad(2),
            new Gamepad(3),
            new Gamepad(4),
        };

        struct Mapping
        {
            public int player;
            public Axis axis;
            public Action action;

            public Mapping(int player, Axis axis, Action action)
            {
                this.axis = axis;
                this.player = player;
                this.action = action;
            }
        }

        List<Mapping> mappings = new List<Mapping>();

        public void Register(int player, Axis axis, Action action) 
        {
            mappings.Add(new Mapping(player, axis, action));                        
        }

        public void Update()
        {
            foreach (var gamepad in gamepads) gamepad.Update();
            // mapping.player indexes the four-element array directly, so it must be 0 to 3. With
            // no mappings registered, Update only polls.
            foreach (var mapping in mappings) mapping.action(mapping.axis(gamepads[mapping.player]));
        }
    }
}
