/*
 * Wraps one controller slot so game code can ask about its sticks, triggers, face buttons,
 * shoulders, stick clicks and D-pad by name. Update keeps two snapshots: the state read on this
 * call and the state from the call before. Every property and ButtonDown check reads only the
 * current snapshot. The WasPressed checks compare both snapshots, so they report a press only on
 * the one Update where a button goes from released to pressed. Update must therefore run once per
 * frame, before any query; calling it twice in one frame makes both snapshots equal and hides a
 * fresh press.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ObneVio.Inputs
{
    public sealed class Gamepad
    {
        #region Fields

        /// <summary>
        /// Set at construction and never changed; it selects which controller slot Update polls and
        /// which one SetVibration drives.
        /// </summary>
        private PlayerIndex playerIndex;

        /// <summary>
        /// Snapshot from the latest Update; until the first Update it holds the struct's default
        /// value rather than a polled state, so IsConnected reads false.
        /// </summary>
        private GamePadState newGamePadState;
        /// <summary>
        /// Snapshot from the Update before the latest one, read only by the WasPressed checks to
        /// find the released-to-pressed edge.
        /// </summary>
        private GamePadState oldGamePadState;

        #endregion

        #region Properties

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        /// <summary>
        /// Left stick position from the current snapshot; XNA reports each axis between -1 and 1.
        /// </summary>
        public Vector2 ThumbSticksLeft
        {
            get { return newGamePadState.ThumbSticks.Left; }
        }

        public Vector2 ThumbSticksRight
        {
            get { return newGamePadState.ThumbSticks.Right; }
        }

        /// <summary>
        /// Left trigger depth from the current snapshot, from 0 when released up to 1 when fully
        /// pulled.
        /// </summary>
        public float TriggerLeft
        {
            get { return newGamePadState.Triggers.Left; }
        }

        public float TriggerRight
        {
            get { return newGamePadState.Triggers.Right; }
        }

        /// <summary>
        /// False before the first Update and whenever the polled slot has no controller attached.
        /// </summary>
        public bool IsConnected
        {
            get { return newGamePadState.IsConnected;}
        }

        #endregion

        #region Constructor

        public Gamepad(PlayerIndex _playerIndex)
        {
            playerIndex = _playerIndex;
        }

        #endregion

        #region Update

        /// <summary>
        /// Moving new into old before polling is what gives the WasPressed checks a previous frame
        /// to compare with; swapping these two lines would make both snapshots equal, so every
        /// WasPressed check would return false.
        /// </summary>
        public void Update()
        {
            oldGamePadState = newGamePadState;
            newGamePadState = GamePad.GetState(playerIndex);
        }

        #endregion

        #region If Button Down

        /// <summary>
        /// Level check: true on every Update during which A is held, so holding A for 30 frames
        /// gives 30 true results.
        /// </summary>
        public bool If_A_ButtonDown()
        {
            if (newGamePadState.Buttons.A == ButtonState.Pressed)
                return true;
            return false;
        }

        /// <summary>
        /// Edge check: true only when A is pressed now and was not pressed at the previous Update.
        /// Holding A across three Updates gives true, false, false; releasing it and pressing again
        /// gives true once more. On the very first Update the old snapshot is still the default
        /// state, so a button already held at that moment counts as a new press.
        /// </summary>
        public bool If_A_ButtonWasPressed()
        {
            if (newGamePadState.Buttons.A == ButtonState.Pressed)
            {
                if (oldGamePadState.Buttons.A == ButtonState.Pressed)
                    return false;
                else
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The same level and edge pair repeats for B, X, Y, Back, Start, both shoulders and both
        /// stick clicks, each reading its own field of Buttons.
        /// </summary>
        public bool If_B_ButtonDown()
        {
            if (newGamePadState.Buttons.B == ButtonState.Pressed)
                return true;
            return false;
        }

        public bool If_B_ButtonWasPressed()
        {
            if (newGamePadState.Buttons.B == ButtonState.Pressed)
            {
                if (oldGamePadState.Buttons.B == ButtonState.Pressed)
                    return false;
                else
                    return true;
            }

            return false;
        }

        public bool If_X_ButtonDown()
        {
            if (newGamePadState.Buttons.X == ButtonState.Pressed)
                return true;
            return false;
        }

        public bool If_X_ButtonWasPressed()
        {
            if (newGamePadState.Buttons.X == ButtonState.Pressed)
            {
                if (oldGamePadState.Buttons.X == ButtonState.Pressed)
                    return false;
                else
                    return true;
            }

            return false;
        }

        public bool If_Y_ButtonDown()
        {
            if (newGamePadState.Buttons.Y == ButtonState.Pressed)
                return true;
            return false;
        }

        public bool If_Y_ButtonWasPressed()
        {
            if (newGamePadState.Buttons.Y == ButtonState.Pressed)
            {
                if (oldGamePadState.Buttons.Y == ButtonState.Pressed)
                    return false;
                else
                    return true;
            }

            return false;
        }

        public bool If_Back_ButtonDown()
        {
            if (newGamePadState.Buttons.Back == ButtonState.Pressed)
                return true;
            return false;
        }

        public bool If_Back_ButtonWasPressed()
        {
            if (newGamePadState.Buttons.Back == ButtonState.Pressed)
            {
                if (oldGamePadState.Buttons.Back == ButtonState.Pressed)
                    return false;
                else
                    return true;
            }

            return false;
        }

        public bool If_Start_ButtonDown()
        {
            if (newGamePadState.Buttons.Start == ButtonState.Pressed)
                return true;
            return false;
        }

        public bool If_Start_ButtonWasPressed()
        {
            if (newGamePadState.Buttons.Start == ButtonState.Pressed)
            {
                if (oldGamePadState.Buttons.Start == ButtonState.Pressed)
                    return false;
                else
                    return true;
            }

            return false;
        }

        public bool If_LeftShoulder_ButtonDown()
        {
            if (newGamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
                return true;
            return false;
        }

        public bool If_LeftShoulder_ButtonWasPressed()
        {
            if (newGamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
            {
                if (oldGamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
                    return false;
                else
                    return true;
            }

            return false;
        }

        public bool If_RightShoulder_ButtonDown()
        {
            if (newGamePadState.Buttons.RightShoulder == ButtonState.Pressed)
                return true;
            return false;
        }

        public bool If_RightShoulder_ButtonWasPressed()
        {
            if (newGamePadState.Buttons.RightShoulder == ButtonState.Pressed)
            {
                if (oldGamePadState.Buttons.RightShoulder == ButtonState.Pressed)
                    return false;
                else
                    return true;
            }

            return false;
        }

        public bool If_LeftStick_ButtonDown()
        {
            if (newGamePadState.Buttons.LeftStick == ButtonState.Pressed)
                return true;
            return false;
        }

        public bool If_LeftStick_ButtonWasPressed()
        {
            if (newGamePadState.Buttons.LeftStick == ButtonState.Pressed)
            {
                if (oldGamePadState.Buttons.LeftStick == ButtonState.Pressed)
                    return false;
                else
                    return true;
            }

            return false;
        }

        public bool If_RightStick_ButtonDown()
        {
            if (newGamePadState.Buttons.RightStick == ButtonState.Pressed)
                return true;
            return false;
        }

        public bool If_RightStick_ButtonWasPressed()
        {
            if (newGamePadState.Buttons.RightStick == ButtonState.Pressed)
            {
                if (oldGamePadState.Buttons.RightStick == ButtonState.Pressed)
                    return false;
                else
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The D-pad directions use the same pair but read the DPad member of the state instead of
        /// Buttons.
        /// </summary>
        public bool If_Down_ButtonDown()
        {
            if (newGamePadState.DPad.Down == ButtonState.Pressed)
                return true;
            return false;
        }

        /// <summary>
        /// Edge check on the D-pad's Down direction: with Down held across several Updates, only
        /// the first of them returns true.
        /// </summary>
        public bool If_Down_ButtonWasPressed()
        {
            if (newGamePadState.DPad.Down == ButtonState.Pressed)
            {
                if (oldGamePadState.DPad.Down == ButtonState.Pressed)
                    return false;
                else
                    return true;
            }

            return false;
        }


        public bool If_Up_ButtonDown()
        {
            if (newGamePadState.DPad.Up == ButtonState.Pressed)
                return true;
            return false;
        }

        public bool If_Up_ButtonWasPressed()
        {
            if (newGamePadState.DPad.Up == ButtonState.Pressed)
            {
                if (oldGamePadState.DPad.Up == ButtonState.Pressed)
                    return false;
                else
                    return true;
            }

            return false;
        }

        public bool If_Right_ButtonDown()
        {
            if (newGamePadState.DPad.Right == ButtonState.Pressed)
                return true;
            return false;
        }

        public bool If_Right_ButtonWasPressed()
        {
            if (newGamePadState.DPad.Right == ButtonState.Pressed)
            {
                if (oldGamePadState.DPad.Right == ButtonState.Pressed)
                    return false;
                else
                    return true;
            }

            return false;
        }

        public bool If_Left_ButtonDown()
        {
            if (newGamePadState.DPad.Left == ButtonState.Pressed)
                return true;
            return false;
        }

        public bool If_Left_ButtonWasPressed()
        {
            if (newGamePadState.DPad.Left == ButtonState.Pressed)
            {
                if (oldGamePadState.DPad.Left == ButtonState.Pressed)
                    return false;
                else
                    return true;
            }

            return false;
        }

        #endregion

        #region Vibrations

        /// <summary>
        /// Forwards straight to XNA for this slot with no clamping and no stored state; the motors
        /// keep the given speeds until another call changes them, so passing 0 and 0 stops them.
        /// </summary>
        public void SetVibration(float _leftMotor, float _rightMotor)
        {
            GamePad.SetVibration(playerIndex, _leftMotor, _rightMotor);
        }

        #endregion
    }
}
