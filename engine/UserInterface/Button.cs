using System;
using Microsoft.Xna.Framework;
using ObneVio.Inputs;
using ObneVio.Graphics2D;
using Microsoft.Xna.Framework.Audio;

namespace ObneVio.UserInterface
{
    /// <summary>
    /// It inherits from Control class and defines a Button behavior driven by gamepad input. Gamepad actions will trigger OnButtonReleased events.
    /// </summary>
    public class Button : Control
    {
        #region ----- INHERITED PROPERTIES -----
        /// <summary>
        /// Inherited property.
        /// </summary>
        public override bool On
        {
            get
            {
                return on;
            }
            set
            {
                on = value;
            }
        }
        /// <summary>
        /// It modifies the buttons assets positions and gets the button position.
        /// </summary>
        public override Vector2 Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
                // The area is centred on the position, using integer halves. A 200x80 area at
                // (640,360) gets X=540 and Y=320.
                area.X = (int)position.X - (area.Width / 2);
                area.Y = (int)position.Y - (area.Height / 2);

                // All three images must be set before Position is assigned; a null one throws
                // here.
                button_Pressed.Position = value;
                button_Released.Position = value;
                button_Selected.Position = value;
            }
        }
        #endregion
        /// <summary>
        /// Image to draw when buttons is initialized or has been released.
        /// </summary>
        private Image button_Released;
        /// <summary>
        /// Image to draw when user has clicked/touched.
        /// </summary>
        private Image button_Pressed;
        /// <summary>
        /// Sound to reproduce when user has clicked/touched.
        /// </summary>
        private SoundEffectInstance sound_Pressed;
        /// <summary>
        /// Sound to reproduce when user has released action.
        /// </summary>
        private SoundEffectInstance sound_Released;
        /// <summary>
        /// Image to draw when user has released action.
        /// </summary>
        public Image Button_Released
        {
            get { return button_Released; }
            // Rectangle is a value type, so the image keeps a copy of the current area. Later
            // moves reach the image only through its Position.
            set { button_Released = value;button_Released.TargetArea = area; }
        }
        /// <summary>
        /// Image to draw when user is interacting the control.
        /// </summary>
        public Image Button_Pressed
        {
            get { return button_Pressed; }
            set { button_Pressed = value; button_Pressed.TargetArea = area; }
        }
        /// <summary>
        /// Sound that triggers when user has released the button
        /// </summary>
        public SoundEffectInstance SoundEffect_Released
        {
            set { sound_Released = value; }
        }
        /// <summary>
        /// Sound that triggers when user has pressed/touched the button
        /// </summary>
        public SoundEffectInstance SoundEffect_Pressed
        {
            set { sound_Pressed = value; }
        }
        /// <summary>
        /// Image to draw when user selects the button.
        /// </summary>
        private Image button_Selected;
        /// <summary>
        /// Sound to reproduce when user selects the button..
        /// </summary>
        private SoundEffectInstance sound_Selected;
        /// <summary>
        /// Reference to the below button.
        /// </summary>
        public Control Next;
        /// <summary>
        /// Reference to the upper button.
        /// </summary>
        public Control Prev;
        /// <summary>
        /// Reference to the button at the left.
        /// </summary>
        public Control Left;
        /// <summary>
        /// Reference to the right button.
        /// </summary>
        public Control Right;

        public Image Button_Selected
        {
            get { return button_Selected; }
            set { button_Selected = value; button_Selected.TargetArea = area; }
        }
        /// <summary>
        /// Sound that triggers when user has selected the button
        /// </summary>
        public SoundEffectInstance SoundEffect_Selected
        {
            set { sound_Selected = value; }
        }

        /// <summary>
        /// Deletages the event when the button is released.
        /// </summary>
        /// <param name="_status">The status of the button.</param>
        public delegate void OnButton(ControlStatus _status);
        /// <summary>
        /// Event that calls when user presses the button.
        /// </summary>
        public OnButton OnButtonPressed;
        /// <summary>
        /// Event that calls when user releases the button.
        /// </summary>
        public OnButton OnButtonReleased;
        /// <summary>
        /// Event that calls when user selects the button.
        /// </summary>
        public OnButton OnButtonSelected;

        /// <summary>
        /// Constructor to initialize the button.
        /// </summary>
        /// <param name="_controlsManager">Access to the ControlsManager</param>
        /// <param name="_name">Name the button will be known to the ControlsManager</param>
        /// <param name="_on">The flag to set if the button is on or off</param>
        /// <param name="_area">The area that the button it is going to occupy</param>
        public Button(ControlsManager _controlsManager, string _name, bool _on, Rectangle _area)
            : base(_name, _on, _area)
        {
            // The base constructor has already run; this check only stops registration with a
            // missing manager.
            if (_controlsManager == null)
            {
                throw new ArgumentNullException("_controlsManager");
            }

            // The manager keeps a reference to the button from here on.
            _controlsManager.AddControl(this);
        }
        /// <summary>
        /// Only references are dropped. The sound instances are not disposed here; whoever created
        /// them still owns them.
        /// </summary>
        public override void Dispose()
        {
            button_Released = null;
            button_Pressed = null;
            sound_Pressed = null;
            sound_Released = null;

        }
        public override void Draw(float _timeStep)
        {
            if (on)
            {
                // None and Released share the released image, and an unselected button shows it
                // too.
                if (status == ControlStatus.None || status == ControlStatus.Released)
                {
                    button_Released.AddToDraw();
                }
                else if (status == ControlStatus.Pressed)
                {
                    button_Pressed.AddToDraw();
                }
                else if (status == ControlStatus.Selected)
                {
                    button_Selected.AddToDraw();
                }
            }
        }

        /// <summary>
        /// The state runs from Selected to Pressed when A goes down, and back to Selected when A is
        /// up. It returns true when this step's input was taken: A held, A pressed, or a direction.
        /// It returns false on release and when nothing applies. None and Released ignore input.
        /// </summary>
        public override bool Update(Gamepad _gamepad, float _timestep)
        {
            if (on)
            {
                if (status == ControlStatus.Pressed)
                {
                    // While A stays down the button remains Pressed and keeps the input.
                    if (_gamepad.If_A_ButtonDown())
                    {
                        return true;
                    }
                    else
                    {
                        if (sound_Released != null)
                        {
                            sound_Released.Play();
                        }
                        // The status is set before the handler runs, so the handler receives
                        // Selected.
                        status = ControlStatus.Selected;
                        if (OnButtonReleased != null)
                        {
                            OnButtonReleased.Invoke(status);
                        }
                        return false;
                    }
                }
                else if (status == ControlStatus.Selected)
                {
                    if (_gamepad.If_A_ButtonWasPressed())
                    {
                        if (sound_Pressed != null && status != ControlStatus.Pressed)
                        {
                            sound_Pressed.Play();
                        }
                        status = ControlStatus.Pressed;
                        return true;
                    }
                    else
                    {
                        // Navigation runs only when the caller passes a time step of exactly 0;
                        // any other value leaves the selection where it is.
                        if (_timestep == 0)
                        {
                            if (_gamepad.If_Down_ButtonDown())
                            {
                                if (Next != null)
                                {
                                    // Selection moves by making this button None and the neighbour
                                    // Selected. The sound played is this button's sound_Selected,
                                    // not the neighbour's.
                                    status = ControlStatus.None;
                                    Next.Status = ControlStatus.Selected;
                                    if (sound_Selected != null)
                                    {
                                        sound_Selected.Play();
                                    }
                                }

                                // True is returned even without a neighbour, so the direction
                                // counts as handled.
                                return true;
                            }
                            else if (_gamepad.If_Up_ButtonDown())
                            {
                                if (Prev != null)
                                {
                                    status = ControlStatus.None;
                                    Prev.Status = ControlStatus.Selected;
                                    if (sound_Selected != null)
                                    {
                                        sound_Selected.Play();
                                    }
                                }

                                return true;
                            }
                            else if (_gamepad.If_Left_ButtonDown())
                            {
                                if (Left != null)
                                {
                                    status = ControlStatus.None;
                                    Left.Status = ControlStatus.Selected;
                                    if (sound_Selected != null)
                                    {
                                        sound_Selected.Play();
                                    }
                                }

                                return true;
                            }
                            else if (_gamepad.If_Right_ButtonDown())
                            {
                                if (Right != null)
                                {
                                    status = ControlStatus.None;
                                    Right.Status = ControlStatus.Selected;
                                    if (sound_Selected != null)
                                    {
                                        sound_Selected.Play();
                                    }
                                }

                                return true;
                            }
                            else if (_gamepad.ThumbSticksLeft.Y < -0.2f)
                            {
                                if (Next != null)
                                {
                                    status = ControlStatus.None;
                                    Next.Status = ControlStatus.Selected;
                                    if (sound_Selected != null)
                                    {
                                        sound_Selected.Play();
                                    }
                                }

                                return true;
                            }
                            else if (_gamepad.ThumbSticksLeft.Y > 0.2f)
                            {
                                if (Prev != null)
                                {
                                    status = ControlStatus.None;
                                    Prev.Status = ControlStatus.Selected;
                                    if (sound_Selected != null)
                                    {
                                        sound_Selected.Play();
                                    }
                                }

                                return true;
                            }
                            else if (_gamepad.ThumbSticksLeft.X < -0.2f)
                            {
                                if (Left != null)
                                {
                                    status = ControlStatus.None;
                                    Left.Status = ControlStatus.Selected;
                                    if (sound_Selected != null)
                                    {
                                        sound_Selected.Play();
                                    }
                                }

                                return true;
                            }
                            else if (_gamepad.ThumbSticksLeft.X > 0.2f)
                            {
                                if (Right != null)
                                {
                                    status = ControlStatus.None;
                                    Right.Status = ControlStatus.Selected;
                                    if (sound_Selected != null)
                                    {
                                        sound_Selected.Play();
                                    }
                                }

                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
    }
}
