using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using ObneVio.Stages;
using Xunit;

// One window, one GL context and one SDL at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObneVio.Tests
{
    /// <summary>
    /// An Application whose frames the tests run one at a time: one Update and one Draw each.
    /// </summary>
    public class TestApplication : Application.Application
    {
        public const string ContentRoot = "TestContent";

        public TestApplication()
        {
            // With no fixed step, each RunOneFrame is exactly one Update and one Draw; with vsync
            // off, frames do not wait for the display.
            IsFixedTimeStep = false;
            graphicsDeviceManager.SynchronizeWithVerticalRetrace = false;
            // Each TestApplication starts audio again, because disposing the previous Game may
            // have stopped it.
            StartAudio();
        }

        /// <summary>
        /// MonoGame 3.8.3 starts OpenAL once a process and stops it when a Game is disposed: a later Game needs it started again.
        /// </summary>
        public static void StartAudio()
        {
            // This reaches a non-public member by name: if it is missing, GetType or GetMethod
            // returns null and this line throws NullReferenceException.
            typeof(Microsoft.Xna.Framework.Audio.SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.OpenALSoundController")
                .GetMethod("EnsureInitialized", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        /// <summary>
        /// Runs frames as Game.Run does, SDL's events pumped before each (MonoGame 3.8.3's platform does that in SdlRunLoop).
        /// </summary>
        public void Frames(int _count)
        {
            // RunOneFrame alone pumps no SDL events, so without this step pushed keys and pad
            // changes would never reach the game.
            object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            MethodInfo pumpEvents = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < _count; i++)
            {
                pumpEvents.Invoke(platform, null);
                RunOneFrame();
            }
        }

        /// <summary>
        /// Runs one frame an action: the i-th action runs at the end of the i-th update, after every stage added before.
        /// </summary>
        public void RunScript(params Action[] _frames)
        {
            // The script stage is added last, so each action runs after every stage added before
            // it has updated.
            StagesManager.AddStage(new ScriptStage(this, _frames));
            Frames(_frames.Length);
        }

        private class ScriptStage : ProbeStage
        {
            private Action[] frames;
            private int frame;

            public ScriptStage(Application.Application _application, Action[] _frames) : base(_application, "Script", true)
            {
                frames = _frames;
            }

            public override void Update(float _time)
            {
                // frame advances once per Update; running more frames than there are actions
                // throws IndexOutOfRangeException.
                frames[frame++]();
            }
        }
    }

    /// <summary>
    /// Reads what a class holds and releases but does not show.
    /// </summary>
    public static class PrivateFields
    {
        public static T Get<T>(object _owner, string _name)
        {
            // A missing or renamed field makes GetField return null and GetValue throw; a field of
            // another type makes the cast throw.
            return (T)_owner.GetType().GetField(_name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_owner);
        }
    }

    /// <summary>
    /// Presses and releases keys as SDL's keyboard events, which MonoGame's Keyboard reads on the next frame.
    /// </summary>
    public static class VirtualKeyboard
    {
        private delegate int PushEvent(byte[] _event);

        public static void Key(int _sdlKeycode, bool _down)
        {
            byte[] sdlEvent = new byte[56];
            BitConverter.GetBytes(_down ? 0x300 : 0x301).CopyTo(sdlEvent, 0);
            sdlEvent[12] = (byte)(_down ? 1 : 0);
            BitConverter.GetBytes(_sdlKeycode).CopyTo(sdlEvent, 20);
            // The event only reaches the game if it goes into the queue of the SDL that Frames
            // pumps.
            IntPtr library = System.Runtime.InteropServices.NativeLibrary.Load("libSDL2-2.0.so.0");
            System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<PushEvent>(
                System.Runtime.InteropServices.NativeLibrary.GetExport(library, "SDL_PushEvent"))(sdlEvent);
        }
    }

    /// <summary>
    /// A stage that records what reaches it and can read back what was drawn before it.
    /// </summary>
    public class ProbeStage : Stage
    {
        private string name;
        public List<string> Log;
        public bool CaptureBackBuffer;
        public Color[] Pixels;
        public int Width, Height;

        public ProbeStage(Application.Application _application, string _name, bool _enabled, List<string> _log = null) : base(_application)
        {
            name = _name;
            // enabled is the base class's field, set directly.
            enabled = _enabled;
            // A probe given no log still records, into a list of its own.
            Log = _log ?? new List<string>();
        }

        public override string Name { get { return name; } }
        public override bool Enabled { get { return enabled; } set { enabled = value; } }
        public override void Initialize() { Log.Add(name + ".Initialize"); }
        public override void Dispose() { }
        public override void LoadContent() { Log.Add(name + ".LoadContent"); }
        public override void UnloadContent() { }
        public override void BeginRun() { }
        public override void Update(float _time) { Log.Add(name + ".Update"); }
        public override void EndRun() { }
        public override void BeginDraw() { }
        public override void Draw(float _time)
        {
            Log.Add(name + ".Draw");
            if (CaptureBackBuffer)
            {
                Width = application.GraphicsDevice.PresentationParameters.BackBufferWidth;
                Height = application.GraphicsDevice.PresentationParameters.BackBufferHeight;
                Pixels = new Color[Width * Height];
                application.GraphicsDevice.GetBackBufferData(Pixels);
            }
        }
        public override void EndDraw() { }
        public override void OnActivated(object _sender, EventArgs _args) { }
        public override void OnDeactivated(object _sender, EventArgs _args) { }
        public override void ShowMissingRequirementMessage(Exception _exception) { }
        public override List<string> Info() { return new List<string> { name }; }

        /// <summary>
        /// Pixels are stored row by row, so (x, y) is at y × Width + x; they exist only after a
        /// Draw with CaptureBackBuffer set.
        /// </summary>
        public Color Pixel(int _x, int _y) { return Pixels[_y * Width + _x]; }
    }
}
