// Stand-in for a gamepad, the device these machines lack: it attaches an SDL virtual game controller in the SDL
// library MonoGame has loaded, and sets its buttons, d-pad, sticks and triggers. MonoGame's GamePad, and so the
// engine's Gamepad, InputsManager, ControlsManager, Button and GamepadLayoutCamera, see a connected pad once SDL's
// events have been pumped, as Game.Run does before each frame, and each change of it from the frame after.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ObneVio.Inputs
{
    public sealed class VirtualGamepad : IDisposable
    {
        #region SDL

        private const int SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1;

        // A virtual game controller maps its axes and buttons in SDL's own order of controller axes and buttons.
        private const int AxisCount = 6;
        private static readonly Buttons[] buttonOrder =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };

        private delegate int AttachVirtual(int _type, int _axes, int _buttons, int _hats);
        private delegate int DetachVirtual(int _deviceIndex);
        private delegate IntPtr Open(int _deviceIndex);
        private delegate void Close(IntPtr _joystick);
        private delegate int SetVirtualAxis(IntPtr _joystick, int _axis, short _value);
        private delegate int SetVirtualButton(IntPtr _joystick, int _button, byte _value);
        private delegate IntPtr GetError();

        private static IntPtr library;

        private static T Function<T>(string _name) where T : Delegate
        {
            if (library == IntPtr.Zero && !NativeLibrary.TryLoad("libSDL2-2.0.so.0", out library))
            {
                library = NativeLibrary.Load("SDL2");
            }
            return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(library, _name));
        }

        #endregion

        private int deviceIndex;
        private IntPtr joystick;

        /// <summary>
        /// Attaches the virtual pad; SDL must have been started by a Game.
        /// </summary>
        public VirtualGamepad()
        {
            deviceIndex = Function<AttachVirtual>("SDL_JoystickAttachVirtual")(SDL_JOYSTICK_TYPE_GAMECONTROLLER, AxisCount, buttonOrder.Length, 0);
            if (deviceIndex >= 0) joystick = Function<Open>("SDL_JoystickOpen")(deviceIndex);
            if (joystick == IntPtr.Zero)
            {
                throw new InvalidOperationException("SDL virtual gamepad: " + Marshal.PtrToStringUTF8(Function<GetError>("SDL_GetError")()));
            }
        }

        public void SetButton(Buttons _button, bool _pressed)
        {
            Function<SetVirtualButton>("SDL_JoystickSetVirtualButton")(joystick, Array.IndexOf(buttonOrder, _button), (byte)(_pressed ? 1 : 0));
        }

        /// <summary>
        /// Sticks as XNA reads them: from -1 to 1, Y up.
        /// </summary>
        public void SetThumbSticks(Vector2 _left, Vector2 _right)
        {
            SetAxis(0, _left.X);
            SetAxis(1, -_left.Y);
            SetAxis(2, _right.X);
            SetAxis(3, -_right.Y);
        }

        /// <summary>
        /// Triggers from 0 to 1; SDL's trigger axes run from their minimum at rest to their maximum.
        /// </summary>
        public void SetTriggers(float _left, float _right)
        {
            SetAxis(4, _left * 2 - 1);
            SetAxis(5, _right * 2 - 1);
        }

        public void Dispose()
        {
            if (joystick == IntPtr.Zero) return;
            Function<Close>("SDL_JoystickClose")(joystick);
            Function<DetachVirtual>("SDL_JoystickDetachVirtual")(deviceIndex);
            joystick = IntPtr.Zero;
        }

        private void SetAxis(int _axis, float _value)
        {
            // SDL's axes run from -32768 to 32767
            _value = MathHelper.Clamp(_value, -1f, 1f);
            Function<SetVirtualAxis>("SDL_JoystickSetVirtualAxis")(joystick, _axis, (short)(_value < 0 ? _value * 32768 : _value * 32767));
        }
    }
}
