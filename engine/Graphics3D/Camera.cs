#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObneVio.Mathematics;
#endregion

namespace ObneVio.Graphics3D
{
    /// <summary>
    /// CAMERA CLASS. Allow to work with 3D camera objects.
    /// </summary>
    public class Camera
        : Element
    {
        /// <summary>
        /// Gets the camera view matrix.
        /// </summary>
        public Matrix View
        {
            get
            {
                return this.view;
            }
        }

        /// <summary>
        /// Gets the camera projection matrix.
        /// </summary>
        public Matrix Projection
        {
            get
            {
                return this.projection;
            }
        }

        /// <summary>
        /// Gets the camera view projection matrix.
        /// </summary>
        public Matrix ViewProjection
        {
            get
            {
                return this.viewProjection;
            }
        }

        /// <summary>
        /// Sets rectrorreflection view matrix.
        /// </summary>
        public Matrix ReflectionView
        {
            set
            {
                this.view = value;
                // The world matrix is the inverse of the view, so it maps camera space to world
                // space. CameraOrientation reads its rotation from here.
                this.world = Matrix.Invert(this.view);
                this.projection = Matrix.CreatePerspectiveFieldOfView(this.fov, this.viewport.AspectRatio, this.nearPlane, this.farPlane);
                // View comes first, then projection. XNA multiplies row vectors, so this takes
                // world space to clip space.
                this.viewProjection = this.view * this.projection;
                // Because it is built from the combined matrix, the frustum planes lie in world
                // space and can be tested directly against world bounds.
                this.boundingFrustum = new BoundingFrustum(this.viewProjection);
                // The box encloses all eight frustum corners, so it contains the frustum but is
                // usually looser than it.
                this.aabb = BoundingBox.CreateFromPoints(this.boundingFrustum.GetCorners());
                // Clearing the flag stops the next Update from rebuilding the view from position
                // and target, which would discard this reflection view. Position and target are
                // left as they were.
                this.updated = false;
            }
        }

        /// <summary>
        /// Gets the camera Field Of View.
        /// </summary>
        public float Fov
        {
            get
            {
                // The field of view is stored in radians and callers see degrees. For example, the
                // constructor's 30 degrees is held as about 0.5236.
                return MathHelper.ToDegrees(this.fov);
            }
        }

        /// <summary>
        /// Gets the aspect ratio of the camera viewport.
        /// </summary>
        public float AspectRatio
        {
            get
            {
                return this.viewport.AspectRatio;
            }
        }

        /// <summary>
        /// Gets the camera far plane.
        /// </summary>
        public float FarPlane
        {
            get
            {
                return this.farPlane;
            }
        }

        /// <summary>
        /// Gets the camera near plane.
        /// </summary>
        public float NearPlane
        {
            get
            {
                return this.nearPlane;
            }
        }

        /// <summary>
        /// Gets the camera viewport.
        /// </summary>
        public Viewport Viewport
        {
            get
            {
                return this.viewport;
            }
        }

        /// <summary>
        /// Gets the camera bounding frustum.
        /// </summary>
        public BoundingFrustum BoundingFrustum
        {
            get
            {
                return this.boundingFrustum;
            }
        }

        /// <summary>
        /// Gets the position of the camera.
        /// </summary>
        public Vector3 CameraPosition
        {
            get
            {
                return this.position;
            }
        }

        /// <summary>
        /// Gets the target of the camera.
        /// </summary>
        public Vector3 CameraTarget
        {
            get
            {
                return this.target;
            }
        }

        /// <summary>
        /// Gets the camera angular rotation.
        /// </summary>
        public Vector3 CameraRotation
        {
            get
            {// Get angle to target
                Vector3 angle = Mathematics.Mathematics.AngleTo(this.target, this.position);

                // Transform angle from radians to degrees.
                angle.X = MathHelper.ToDegrees(angle.X);
                angle.Y = MathHelper.ToDegrees(angle.Y);
                return angle;
            }
        }

        /// <summary>
        /// Gets the camera orientation (quaternion).
        /// </summary>
        public Quaternion CameraOrientation
        {
            get
            {// Get orientation from rotation matrix.
                Quaternion q;
                // This reflects the matrices as last rebuilt. A pending Set shows up here only
                // after Update runs.
                Quaternion.CreateFromRotationMatrix(ref this.world, out q);
                return q;
            }
        }

        /// <summary>
        /// Protected attributes.
        /// </summary>

        // Camera matrix view.
        protected Matrix view = Matrix.Identity;

        // Camera projection matrix.
        protected Matrix projection = Matrix.Identity;

        // Camera matrix view * projection.
        protected Matrix viewProjection = Matrix.Identity;

        // Camera bounding frustum.
        protected BoundingFrustum boundingFrustum;

        // Camera position.
        protected Vector3 position = Vector3.Zero;

        // Camera target.
        protected Vector3 target = new Vector3(0.0f, 0.0f, -1.0f);

        // Camers Field Of View.
        protected float fov = MathHelper.ToRadians(45.0f);

        // Camera near plane.
        protected float nearPlane = 0.1f;

        // Camera far plane.
        protected float farPlane = 500.0f;

        // Camera viewport.
        protected Viewport viewport = new Viewport();

        // Is camera updated ?
        protected bool updated = true;

        /// <summary>
        /// Camera Constructor.
        /// </summary>
        /// <param name="_name">Camera name.</param>
        /// <param name="_enabled">Is the camera enabled.</param>
        /// <param name="_viewport">Viewport of the camera that sets viewport parameters.</param>
        public Camera(string _name, bool _enabled, Viewport _viewport)
        {
            // Initialize parameters.
            this.type = ElementType.Camera;
            this.id = this.GetHashCode();
            this.renderables = new System.Collections.Generic.List<Renderable>(5);
            this.name = _name;
            this.enabled = _enabled;
            this.viewport = _viewport;
            // The default pose sits 3 units up and 10 back, looking at the origin.
            this.position = new Vector3(0.0f, 3f, 10.0f);
            this.target = Vector3.Zero;
            this.fov = MathHelper.ToRadians(30.0f);
            this.nearPlane = 0.2f;
            this.farPlane = 100.0f;
            this.color = new Vector4(1.0f, 0.0f, 0.0f, 1.0f);
            this.view = Matrix.CreateLookAt(this.position, this.target, Vector3.Up);
            this.world = Matrix.Invert(this.view);
            // The aspect ratio comes from the viewport, so 1280 by 720 gives about 1.78.
            this.projection = Matrix.CreatePerspectiveFieldOfView(this.fov, this.viewport.AspectRatio, this.nearPlane, this.farPlane);
            this.viewProjection = this.view * this.projection;
            this.boundingFrustum = new BoundingFrustum(this.viewProjection);
            this.aabb = BoundingBox.CreateFromPoints(this.boundingFrustum.GetCorners());
            // The matrices are built here directly, so Update has nothing to do until a setter
            // raises the flag.
            this.updated = false;
        }

        /// <summary>
        /// Updates camera parameters.
        /// </summary>
        public override void Update()
        {
            // Check if it is enabled and it is updated.
            if (this.enabled == true && this.updated == true)
            {// Updates all matrix and bounding frustum the camera has.
                // This rebuild runs only when a setter raised the flag and the camera is enabled.
                // A disabled camera keeps stale matrices and the flag stays set, so they are
                // rebuilt once it is enabled again.
                this.view = Matrix.CreateLookAt(this.position, this.target, Vector3.Up);
                this.world = Matrix.Invert(this.view);
                this.projection = Matrix.CreatePerspectiveFieldOfView(this.fov, this.viewport.AspectRatio, this.nearPlane, this.farPlane);
                this.viewProjection = this.view * this.projection;
                this.boundingFrustum = new BoundingFrustum(this.viewProjection);
                this.aabb = BoundingBox.CreateFromPoints(this.boundingFrustum.GetCorners());
                this.updated = false;
            }
        }

        public override void AddToDraw()
        {
            if (this.enabled == true)
            {
                // Each renderable receives this camera, so it draws against this camera's
                // matrices. A disabled camera adds nothing.
                for (int i = 0; i < this.renderables.Count; i++)
                {
                    this.renderables[i].AddToDraw(this);
                }
            }
        }

        /// <summary>
        /// Sets camera position.
        /// </summary>
        /// <param name="_position">Object position.</param>
        public void Set(Vector3 _position)
        {
            // An unchanged position returns early, so it does not force a rebuild.
            if (this.position != _position)
            {
                this.position = _position;
                this.updated = true;
                this.changed = true;
            }
        }

        /// <summary>
        /// Sets camera position and direction.
        /// </summary>
        /// <param name="_position">Object position.</param>
        public void Set(Vector3 _position, Vector3 _target)
        {
            if (this.position != _position || this.target != _target)
            {
                this.position = _position;
                this.target = _target;
                this.updated = true;
                this.changed = true;
            }
        }

        /// <summary>
        /// Sets camera Field Of View.
        /// </summary>
        /// <param name="_fov">Field Of View.</param>
        public void Set(float _fov)
        {
            if (this.fov != _fov)
            {
                this.fov = MathHelper.ToRadians(_fov);
                this.updated = true;
                this.changed = true;
            }
        }

        /// <summary>
        /// Sets camera near and far planes.
        /// </summary>
        /// <param name="_nearPlane">Near plane.</param>
        /// <param name="_farPlane">Far plane.</param>
        public void Set(float _nearPlane, float _farPlane)
        {
            if (this.nearPlane != _nearPlane || this.farPlane != _farPlane)
            {
                this.nearPlane = _nearPlane;
                this.farPlane = _farPlane;
                this.updated = true;
                this.changed = true;
            }
        }

        /// <summary>
        /// Sets camera Field Of View, near and far planes.
        /// </summary>
        /// <param name="_fov">Field Of View.</param>
        /// <param name="_nearPlane">Near plane.</param>
        /// <param name="_farPlane">Far plane.</param>
        public void Set(float _fov, float _nearPlane, float _farPlane)
        {
            // Check that there are changes.
            if (this.nearPlane != _nearPlane || this.farPlane != _farPlane || this.fov != _fov)
            {// Set parameters.
                this.fov = MathHelper.ToRadians(_fov);
            }
            this.nearPlane = _nearPlane;
            this.farPlane = _farPlane;
            this.updated = true;
            this.changed = true;
        }

        /// <summary>
        /// Sets camera viewport.
        /// </summary>
        /// <param name="_viewport">Camera viewport.</param>
        public void Set(Viewport _viewport)
        {
            // This always raises the flags, even when the viewport is the same.
            this.viewport = _viewport;
            this.updated = true;
            this.changed = true;
        }

        /// <summary>
        /// Sets camera matrix.
        /// </summary>
        /// <param name="_matrix">Camera matrix.</param>
        public void Set(Matrix _matrix)
        {
            // Set parameters.
            this.world = _matrix;
            this.view = Matrix.Invert(_matrix);
            this.projection = Matrix.CreatePerspectiveFieldOfView(this.fov, this.viewport.AspectRatio, this.nearPlane, this.farPlane);
            this.viewProjection = this.view * this.projection;
            this.boundingFrustum = new BoundingFrustum(this.viewProjection);
            this.aabb = BoundingBox.CreateFromPoints(this.boundingFrustum.GetCorners());
            // The flag is cleared for the same reason as in ReflectionView. The next Update would
            // otherwise overwrite this matrix from the unchanged position and target.
            this.updated = false;
            this.changed = true;
        }

        /// <summary>
        /// Build a new ray using the viewport position and the camera parameters.
        /// </summary>
        /// <param name="_source">Graphics device viewport position origin.</param>
        /// <param name="_position">Position of the projected origin.</param>
        /// <param name="_vector">Vector of the projected vector pointing far.</param> 
        public void Project(Vector2 _source, out Vector3 _position, out Vector3 _vector)
        {
            // Depth 0 unprojects onto the near plane and depth 1 onto the far plane. The identity
            // world keeps both points in world space. Both use the matrices from the last rebuild,
            // not any pending Set.
            _position = this.Viewport.Unproject(new Vector3(_source, 0.0f), this.projection, this.view, Matrix.Identity);
            Vector3 Far = this.Viewport.Unproject(new Vector3(_source, 1.0f), this.projection, this.view, Matrix.Identity);
            // The vector is not normalized. Its length spans the ray from the near plane to the
            // far plane.
            _vector = Far - _position;
            this.changed = true;
        }
    }
}
