#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace ObneVio.Graphics3D
{
    /// <summary>
    /// CHASE CAMERA CLASS. Allow to work with 3D chase camera objects.
    /// </summary>
    public class ChaseCamera
        : Camera
    {
        // Elasted object position.
        private Vector3 chasePosition;
        // Elasted object direction.
        private Vector3 chaseDirection;
        // Elasted object up vector.
        private Vector3 chaseUp = Vector3.Up;
        // Position where camera wants to be
        private Vector3 desiredPosition;
        // Where camera is looking at.
        private Vector3 lookAt;
        // Desired position offset.
        private Vector3 desiredPositionOffset = new Vector3(0.0f, 2.0f, 2.0f);
        // Looking at position offset.
        private Vector3 lookAtOffset = new Vector3(0.0f, 0.0f, 0.0f);
        // HOW HARD SPRING PULLS CAMERA TOWARD IT'S TARGET.
        private float stiffness = 50.0f;
        // HOW MUCH SPRING SLOWS CAMERA MOVEMENT. SMALLER VALUE MEANS LONGER SPRING LAG.
        private float damping = 12.0f;
        // OBJECTECT AROUND WHICH AMERA MOVES. MORE OBJECT HAS MORE LAG THAN LIGHTER OBJECTS.
        private float mass = 1.5f;
        // Current object velocity.
        private Vector3 velocity;

        /// <summary>
        /// Gets or sets the elastic object position.
        /// </summary>
        public Vector3 ChasePosition
        {
            get
            {
                return this.chasePosition;
            }
            set
            {
                this.chasePosition = value;
            }
        }

        /// <summary>
        /// Gets or sets the elastic object direction.
        /// </summary>
        public Vector3 ChaseDirection
        {
            get
            {
                return this.chaseDirection;
            }
            set
            {
                this.chaseDirection = value;
            }
        }

        /// <summary>
        /// Gets or sets the elastic object up vector.
        /// </summary>
        public Vector3 ChaseUp
        {
            get
            {
                return this.chaseUp;
            }
            set
            {
                this.chaseUp = value;
            }
        }

        /// <summary>
        /// Gets and sets the position where camera wants to be.
        /// </summary>
        public Vector3 DesiredPositionOffset
        {
            get
            {
                return this.desiredPositionOffset;
            }
            set
            {
                this.desiredPositionOffset = value;
            }
        }

        /// <summary>
        /// Gets the desired camera position in World Space.
        /// </summary>
        public Vector3 DesiredPosition
        {
            get
            {// Update world parameters.
                // Recomputed on every read, so the result follows the latest ChasePosition,
                // ChaseDirection and ChaseUp.
                this.UpdateWorldPositions();

                // Get parameter.
                return this.desiredPosition;
            }
        }

        /// <summary>
        /// Gets and sets camera looking at position.
        /// </summary>
        public Vector3 LookAtOffset
        {
            get
            {
                return this.lookAtOffset;
            }
            set
            {
                this.lookAtOffset = value;
            }
        }

        /// <summary>
        /// Gets camera looking at position in World Space.
        /// </summary>
        public Vector3 LookAt
        {
            get
            {// Update world parameters.
                this.UpdateWorldPositions();

                // Get parameter.
                return this.lookAt;
            }
        }

        /// <summary>
        /// Gets or sets the Strength of the spring that controlls how close chase camera gets to it's desired position.
        /// </summary>
        public float Stiffness
        {
            get
            {
                return this.stiffness;
            }
            set
            {
                this.stiffness = value;
            }
        }

        /// <summary>
        /// Gets or sets chase camera damping parameter.
        /// </summary>
        public float Damping
        {
            get
            {
                return this.damping;
            }
            set
            {
                this.damping = value;
            }
        }

        /// <summary>
        /// Sets or gets a number representing the weight of the camera.
        /// The higher the value the more lag the camera will have as it is pulled toward it's desired position.
        /// </summary>
        public float Mass
        {
            get
            {
                return this.mass;
            }
            set
            {
                this.mass = value;
            }
        }

        /// <summary>
        /// Gets the current object velocity.
        /// </summary>
        public Vector3 Velocity
        {
            get
            {
                return this.velocity;
            }
        }

        /// <summary>
        /// ChaseCamera Constructor.
        /// </summary>
        /// <param name="_name">Chase camera name.</param>
        /// <param name="_enabled">Is the chase camera enabled.</param>
        /// <param name="_viewport">Chase camera viewport.</param>
        public ChaseCamera(string _name, bool _enabled, Viewport _viewport)
            : base(_name, _enabled, _viewport)
        {
        }

        /// <summary>
        /// Updates chase camera parameters like position, matrix, viewport, planes, Field Of View, etc.
        /// </summary>
        /// <param name="_time">Current time.</param>
        public void Update(float _time)
        {// Updates desired position and direction in World Space.
            // The desired position must be current before the stretch is measured against it.
            this.UpdateWorldPositions();

            // Calculate absolute camera location.
            Vector3 stretch = this.position - this.desiredPosition;

            // Calculate spring force.
            Vector3 force = -this.stiffness * stretch - this.damping * this.velocity;

            // Apply acceleration.
            Vector3 accel = force / this.mass;
            // Velocity is advanced first and the new velocity moves the position. With stiffness
            // 50, damping 12, mass 1.5, a stretch of 1 and no velocity: force -50, acceleration
            // -33.3, and with _time 0.016 the velocity becomes -0.533 and the position moves by
            // -0.0085. Mass must not be zero, or the float division gives infinite or NaN
            // acceleration.
            this.velocity += accel * _time;
            // _time is used as a step length, so it must be the time elapsed since the last
            // update, not a running total.
            this.position += this.velocity * _time;

            // Update camera focus.
            this.target = this.lookAt;
            // Position and target are set before the base Update runs, so it sees this frame's
            // values.
            this.updated = true;
            this.Update();
        }

        /// <summary>
        /// Private methods.
        /// </summary>

        // Updates world parametres like world position, etc.
        private void UpdateWorldPositions()
        {
            // Construct a matrix to transform from object space to worldspace.
            Matrix transform = Matrix.Identity;
            // ChaseDirection and ChaseUp are used as given, so they should be unit length and
            // perpendicular; otherwise the offsets are scaled or skewed.
            transform.Forward = this.ChaseDirection;
            transform.Up = this.ChaseUp;
            transform.Right = Vector3.Cross(this.ChaseUp, this.ChaseDirection);

            // Calculate desired camera properties in world space.
            // Calculate position, target position where camera is looking at and up vector.
            this.desiredPosition = ChasePosition + Vector3.TransformNormal(DesiredPositionOffset, transform);
            this.lookAt = ChasePosition + Vector3.TransformNormal(LookAtOffset, transform);
        }

        /// <summary>
        /// Resets chase camera parameters.
        /// </summary>
        public void Reset()
        {
            // Puts the camera straight on its desired position with zero velocity, so the next
            // Update starts with no spring motion.
            this.UpdateWorldPositions();

            // Initialize velocity magnitude.
            this.velocity = Vector3.Zero;

            // Set camera position.
            this.position = this.desiredPosition;
            this.updated = true;
        }
    }
}
