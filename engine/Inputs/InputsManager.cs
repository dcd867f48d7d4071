/*
 * Owns one controller wrapper for each of the four player slots plus a keyboard wrapper, and
 * advances all of them together on each call to Update. Game code reads input through the getters
 * rather than polling XNA itself, so every query in a frame sees the same snapshots.
 */
#region Using Directives
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace ObneVio.Inputs
{
    public class InputsManager
    {
        #region Fields

        /// <summary>
        /// Kept so LoadContent can read the viewport size from the game's graphics device.
        /// </summary>
        private Game game;

        private Gamepad gamepad_1;
        private Gamepad gamepad_2;
        private Gamepad gamepad_3;
        private Gamepad gamepad_4;
        private Keyboard keyboard;

        #endregion

        #region gamepad_1 region

        public Gamepad Gamepad_1
        {
            get { return gamepad_1; }
        }

        #endregion

        #region gamepad_2 region

        public Gamepad Gamepad_2
        {
            get { return gamepad_2; }
        }

        #endregion

        #region gamepad_3 region

        public Gamepad Gamepad_3
        {
            get { return gamepad_3; }
        }

        #endregion

        #region gamepad_4 region

        public Gamepad Gamepad_4
        {
            get { return gamepad_4; }
        }

        #endregion

        #region keyboard region

        public Keyboard Keyboard
        {
            get { return keyboard; }
        }

        #endregion

        #region Initialization Methods

        public InputsManager(Game _game)
        {
            game = _game;

            // Slots One to Four are all created whether or not a controller is attached; each
            // wrapper's IsConnected tells which slots are live.
            gamepad_1 = new Gamepad(PlayerIndex.One);
            gamepad_2 = new Gamepad(PlayerIndex.Two);
            gamepad_3 = new Gamepad(PlayerIndex.Three);
            gamepad_4 = new Gamepad(PlayerIndex.Four);
            keyboard = new Keyboard();
        }

        /// <summary>
        /// Only drops the references; a getter called afterwards returns null, and Update throws
        /// NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            gamepad_1 = null;
            gamepad_2 = null;
            gamepad_3 = null;
            gamepad_4 = null;
            keyboard = null;
        }

        public void LoadContent()
        {
            //center of the screen (we calculate it once, not per frame)
            int width = game.GraphicsDevice.Viewport.Width;
            int PosCentreX = width/2;
                
            int height = game.GraphicsDevice.Viewport.Height;
            int PosCentreY = height/2;
       
        }

        public void UnloadContent()
        {

        }

        #endregion

        #region Update

        /// <summary>
        /// Must run once per frame, before game logic queries input, because each wrapper's
        /// pressed-this-frame check compares against the snapshot taken on the previous call.
        /// </summary>
        public void Update(float _time)
        {
            gamepad_1.Update();
            gamepad_2.Update();
            gamepad_3.Update();
            gamepad_4.Update();

            keyboard.Update();
        }

        #endregion
    }
}
