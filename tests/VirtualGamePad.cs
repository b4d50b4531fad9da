// Stands in for a gamepad, which these machines lack: an SDL virtual game controller, made through
// SDL2's C API on the same libSDL2 that MonoGame loaded.
using System;
using System.Runtime.InteropServices;

namespace WindowsGame1.Tests
{
    static class VirtualGamePad
    {
        const string Sdl = "libSDL2-2.0.so.0";
        const int GameControllerType = 1, Axes = 6, Buttons = 15, Hats = 0, BackButton = 4;

        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        /// <summary>Attaches the controller with every button released; call after new Game1() and before Run().</summary>
        public static IntPtr Attach()
        {
            return SDL_JoystickOpen(SDL_JoystickAttachVirtual(GameControllerType, Axes, Buttons, Hats));
        }

        public static void PressBack(IntPtr joystick)
        {
            SDL_JoystickSetVirtualButton(joystick, BackButton, 1);
        }
    }
}
