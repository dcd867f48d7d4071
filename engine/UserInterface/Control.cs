using Microsoft.Xna.Framework;
using ObneVio.Inputs;
using ObneVio.UserInterface;

namespace ObneVio.UserInterface
{
    /// <summary>
    /// This is the enum that contains all the possible beheavour that a button can have.
    /// </summary>
    public enum ControlStatus
    {
        /// <summary>
        /// Starts at 1, so the default value 0 is not a named status; the field below sets None
        /// explicitly.
        /// </summary>
        None = 1,
        Pressed,
        Released,
        Selected
    }
    /// <summary>
    /// This is an abstract class that will act as a parent to all of the controls.
    /// </summary>
    public abstract class Control
    {
        /// <summary>
        /// This is the position where the button will be drawn.
        /// </summary>
        protected Vector2 position;
        /// <summary>
        /// This is the button's target area.
        /// </summary>
        protected Rectangle area;
        /// <summary>
        /// This is the name of the button. It will be stored inside ControlsManager for quick access.
        /// </summary>
        protected string name;
        /// <summary>
        /// This is the flag that defines if the button is on or off.
        /// </summary>
        protected bool on = true;
        /// <summary>
        /// This is the state in which the button it is currently.
        /// </summary>
        protected ControlStatus status = ControlStatus.None;

        #region ----- PROPERTIES -----
        /// <summary>
        /// This properyt it is used inside ControlsManager and indicates if the control is on or off.
        /// </summary>
        public virtual bool On
        {
            get { return on; }
            set { on = value; }
        }
        /// <summary>
        /// This property it is used internally to set the state of a control.
        /// </summary>
        public ControlStatus Status
        {
            get { return status; }
            set { status = value; }
        }
        /// <summary>
        /// This property will return the button's position on the screen.
        /// </summary>
        public virtual Vector2 Position
        {
            get { return position; }
            set
            {
                position = value;
                // The area stays centred on the position. Example: with a 100x40 area, position
                // (200,150) gives area.X = 150 and area.Y = 130. Fractions of the position and odd
                // half-sizes are truncated.
                area.X = (int)position.X - (area.Width / 2);
                area.Y = (int)position.Y - (area.Height / 2);
            }
        }
        /// <summary>
        /// This property will return the button's area.
        /// </summary>
        public Rectangle Area
        {
            get { return area; }
            set { area = value;
            // The position is derived as the centre of the area. Example: area (150,130,100,40)
            // gives position (200,150), so it round-trips with the Position setter above.
            position.X = area.X + (area.Width / 2); 
            position.Y = area.Y + (area.Height / 2); }
        }

        /// <summary>
        /// This property indicates the control's name.
        /// </summary>
        public string Name
        {
            get { return name; }
        }


        #endregion

        public Control(string _name, bool _on, Rectangle _area)
        {
            name = _name;
            on = _on;
            // Goes through the property rather than the field, so the position is derived from the
            // area at construction.
            Area = _area;
        }
        /// <summary>
        /// This method is used internally to free memory.
        /// </summary>
        public abstract void Dispose();
        /// <summary>
        /// This method triggers an event depending on the user interactions with the control.
        /// </summary>
        /// <param name="_timestep"></param>
        public abstract bool Update(Gamepad _gamepad,float _timestep);
        /// <summary>
        /// This method it is used internally to draw the controls.
        /// </summary>
        public abstract void Draw(float _timeStep);
    }
}
