/*
 * A spot light placed at a position and aimed at a target. Update turns these and the inherited
 * cone and range into view, projection and frustum, plus the world box of that frustum. Set and
 * the Light setters only raise updated, so View, World and BoundingFrustum reflect a change only
 * after Update runs.
 */
using Microsoft.Xna.Framework;

namespace ObneVio.Graphics3D
{
    public sealed class SpotLight : Light
    {
        #region Interface

        public Vector3 Rotation
        {
            get
            {
                // AngleTo's X and Y are converted to degrees; Z is returned unchanged.
                Vector3 result = ObneVio.Mathematics.Mathematics.AngleTo(target, position);

                result.X = MathHelper.ToDegrees(result.X);
                result.Y = MathHelper.ToDegrees(result.Y);

                return result;
            }
        }

        public Quaternion Orientation
        {
            get
            {
                Quaternion aux = new Quaternion();
                // Read from the world matrix, so it reflects the last Update, not a pending Set.
                Quaternion.CreateFromRotationMatrix(ref world, out aux);
                return aux;
            }
        }

        #endregion

        #region Implementation

        private Vector3 position;
        private Vector3 target;

        #endregion

        #region Instance Methods

        public SpotLight(string _name, bool _enabled)
        {
            type = ElementType.SpotLight;
            id = this.GetHashCode();

            name = _name;
            enabled = _enabled;

            position.X = 10; position.Y = 10; position.Z = 10;
            target = Vector3.Zero;

            range = 25.0f;

            diffuseColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
            specularColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);

            spotInnerConeRadians = MathHelper.ToRadians(15.0f);
            spotOuterConeRadians = MathHelper.ToRadians(20.0f);

            renderables = new System.Collections.Generic.List<Renderable>(5);

            shadowMap = null;

            color = diffuseColor;
            
            updated = true;

            Update();
        }

        public override void Update()
        {
            if (enabled && updated)
            {
                // Compute Matrices
                view = Matrix.CreateLookAt(position, target, Vector3.Up);
                // World is the inverse of the look-at view, so Position gives the light position
                // and Forward points toward the target.
                world = Matrix.Invert(view);

                // The inner cone angle is the full vertical field of view with square aspect, near
                // 0.01 and far equal to range: the 15-degree default gives about 0.2618 radians
                // out to 25 units. The outer cone is not used here.
                projection = Matrix.CreatePerspectiveFieldOfView(spotInnerConeRadians, 1.0f, 0.01f, range);
                viewProjection = view * projection;
                boundingFrustum = new BoundingFrustum(viewProjection);

                aabb = BoundingBox.CreateFromPoints(boundingFrustum.GetCorners());

                updated = false;
            }
        }

        public override void AddToDraw()
        {
            if (enabled)
            {
                for (int a = 0; a < renderables.Count; a++)
                {
                    renderables[a].AddToDraw(this); // Frame Pattern
                }
            }
        }

        /// <summary>
        /// Moves the light but keeps its target, so its aim changes too.
        /// </summary>
        public void Set(Vector3 _position)
        {
            position = _position;

            updated = true;
            changed = true;
        }

        public void Set(Vector3 _position, Vector3 _target)
        {
            position = _position;
            target = _target;

            updated = true;
            changed = true;
        }

        #endregion
    }
}
