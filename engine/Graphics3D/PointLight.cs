/*
 * A point light holds a position and range, rebuilds its translation matrix and bounding box only
 * when enabled and flagged as updated, and passes itself to each attached renderable when drawn.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
#endregion

namespace ObneVio.Graphics3D
{
    /// <summary>
    /// POINT LIGHT.
    /// </summary>
    public sealed class PointLight : Light
    {
        // Position.
        private Vector3 position = new Vector3(0.0f, 0.0f, 0.0f);

        /// <summary>
        /// Point Light Constructor.
        /// </summary>
        /// <param name="_name"></param>
        /// <param name="_enabled"></param>
        public PointLight(string _name, bool _enabled)
        {
            // Initialize parameters.
            this.type = ElementType.PointLight;
            this.id = this.GetHashCode();
            this.name = _name;
            this.enabled = _enabled;
            this.position = new Vector3(0.0f, 5.0f, 0.0f);
            this.range = 25.0f;
            this.diffuseColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
            this.specularColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
            this.renderables = new List<Renderable>(5);
            this.shadowMap = null;
            // Vector4 is a struct, so color takes a copy and later diffuseColor changes do not
            // reach it.
            this.color = this.diffuseColor;
            this.updated = true;
            // If the light starts disabled, Update skips the rebuild and updated stays true, so
            // world and aabb are built after it is enabled.
            this.Update();
        }

        /// <summary>
        /// Updates light parameters.
        /// </summary>
        public override void Update()
        {
            // Check if it is enabled and it is updated.
            if (this.enabled == true && this.updated == true)
            {
                this.world = Matrix.CreateTranslation(this.position);
                // The box encloses the range sphere; position (0,5,0) with range 25 gives corners
                // (-25,-20,-25) to (25,30,25).
                this.aabb = BoundingBox.CreateFromSphere(new BoundingSphere(this.position, this.range));
                this.updated = false;
            }
        }

        public override void AddToDraw()
        {
            if (this.enabled == true)
            {
                for (int i = 0; i < this.renderables.Count; i++)
                {
                    this.renderables[i].AddToDraw(this);
                }
            }
        }


        /// <summary>
        /// Sets light parameters.
        /// </summary>
        /// <param name="_position">Position.</param>
        public void Set(Vector3 _position)
        {
            {
                // No equality check here, so every call flags updated and changed, even for the
                // same position.
                this.position = _position;
                this.updated = true;
                this.changed = true;
            }
        }
    }
}
