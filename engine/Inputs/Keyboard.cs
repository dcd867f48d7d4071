/*
 * Keeps current and previous keyboard snapshots so callers can test whether a key is held, or was
 * pushed since the last Update.
 */
using Microsoft.Xna.Framework.Input;

namespace ObneVio.Inputs
{
    public sealed class Keyboard
    {
        #region Fields

        private KeyboardState newKeyboardState;
        private KeyboardState oldKeyboardState;

        #endregion

        #region Constructor

        /// <summary>
        /// Polls once here so the first Update moves a real snapshot into the old slot; a key
        /// already held when the object is built then does not count as a new press.
        /// </summary>
        public Keyboard()
        {
            oldKeyboardState = newKeyboardState;
            newKeyboardState = Microsoft.Xna.Framework.Input.Keyboard.GetState();
        }

        #endregion

        #region Update

        public void Update()
        {
            oldKeyboardState = newKeyboardState;
            newKeyboardState = Microsoft.Xna.Framework.Input.Keyboard.GetState();
        }

        #endregion

        #region If Key Down

        public bool IfKeyDown(Keys _key)
        {
            return newKeyboardState.IsKeyDown(_key);
        }

        /// <summary>
        /// True only on the Update where the key goes from up to down.
        /// </summary>
        public bool IfKeyWasPressed(Keys _key)
        {
            if (newKeyboardState.IsKeyDown(_key))
            {
                if (oldKeyboardState.IsKeyDown(_key))
                    return false;
                else
                    return true;
            }

            return false;
        }

        #endregion
    }
}
