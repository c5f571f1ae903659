// Stand-in for a real gamepad (machines here have none): an SDL2 virtual game controller, attached through the
// libSDL2 that MonoGame loaded. Attach() after the Game constructor (SDL_Init) and before Run()/RunOneFrame(); MonoGame
// then sees a connected, idle controller for PlayerIndex.One (Attach(2): and a second one for PlayerIndex.Two, for co-op
// tests). Tests press their buttons and move the first one's sticks and triggers.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Stubs
{
    public static class VirtualGamePad
    {
        const string Sdl = "libSDL2-2.0.so.0";

        // SDL_VirtualJoystickDesc (SDL 2.24 - 2.32), 88 bytes
        [StructLayout(LayoutKind.Sequential)]
        struct Desc
        {
            public ushort version, type, naxes, nbuttons, nhats, vendor_id, product_id, padding;
            public uint button_mask, axis_mask;
            public IntPtr name, userdata, Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLED, SendEffect;
        }

        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtualEx(ref Desc desc);
        [DllImport(Sdl)] static extern int SDL_NumJoysticks();
        [DllImport(Sdl)] static extern int SDL_JoystickIsVirtual(int device_index);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int device_index);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(Sdl)] static extern void SDL_JoystickUpdate();
        [DllImport(Sdl)] static extern int SDL_SetHintWithPriority(string name, string value, int priority);
        [DllImport(Sdl)] static extern IntPtr SDL_GetError();

        // SDL_GameControllerButton order: the buttons of the virtual controller's automatic mapping b0..b14
        static readonly Buttons[] buttonOrder = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton,
            Buttons.Start, Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };

        static readonly IntPtr[] joysticks = new IntPtr[2];

        /// <summary>Attaches the controllers (once per SDL session) and opens them; input also reaches an unfocused window.</summary>
        public static void Attach(int pads = 1)
        {
            SDL_SetHintWithPriority("SDL_JOYSTICK_ALLOW_BACKGROUND_EVENTS", "1", 2); // SDL_HINT_OVERRIDE
            int pad = 0;
            for (int i = 0; i < SDL_NumJoysticks() && pad < pads; i++)
                if (SDL_JoystickIsVirtual(i) != 0)
                    joysticks[pad++] = SDL_JoystickOpen(i);
            for (; pad < pads; pad++)
            {
                Desc desc = new Desc { version = 1, type = 1, naxes = 6, nbuttons = 15, button_mask = 0x7FFF, axis_mask = 0x3F };
                int device = SDL_JoystickAttachVirtualEx(ref desc);
                joysticks[pad] = device < 0 ? IntPtr.Zero : SDL_JoystickOpen(device);
                if (joysticks[pad] == IntPtr.Zero)
                    throw new InvalidOperationException("SDL virtual gamepad: " + Marshal.PtrToStringAnsi(SDL_GetError()));
            }
        }

        /// <summary>Holds the given buttons down (flags may be combined) on player one's controller, or the given player's.</summary>
        public static void Press(Buttons buttons, PlayerIndex player = PlayerIndex.One) { SetButtons(joysticks[(int)player], buttons, 1); }

        /// <summary>Lets the given buttons go.</summary>
        public static void Release(Buttons buttons, PlayerIndex player = PlayerIndex.One) { SetButtons(joysticks[(int)player], buttons, 0); }

        /// <summary>Sets both thumbsticks, -1..1 each, Y up as in GamePadState.</summary>
        public static void SetSticks(Vector2 left, Vector2 right)
        {
            SetAxis(0, left.X);
            SetAxis(1, -left.Y);
            SetAxis(2, right.X);
            SetAxis(3, -right.Y);
            SDL_JoystickUpdate();
        }

        /// <summary>Sets both triggers, 0..1 each.</summary>
        public static void SetTriggers(float left, float right)
        {
            SetAxis(4, left * 2f - 1f);
            SetAxis(5, right * 2f - 1f);
            SDL_JoystickUpdate();
        }

        static void SetButtons(IntPtr joystick, Buttons buttons, byte value)
        {
            for (int i = 0; i < buttonOrder.Length; i++)
                if ((buttons & buttonOrder[i]) != 0)
                    SDL_JoystickSetVirtualButton(joystick, i, value);
            SDL_JoystickUpdate(); // brings the new state into SDL now, as MonoGame's GamePad.GetState reads it without pumping
        }

        static void SetAxis(int axis, float value)
        {
            SDL_JoystickSetVirtualAxis(joysticks[0], axis, (short)MathHelper.Clamp(value * (value < 0 ? 32768f : 32767f), -32768f, 32767f));
        }
    }
}
