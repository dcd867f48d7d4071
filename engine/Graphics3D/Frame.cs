/*
 * Holds a world matrix, an RGBA color and a world-space bounding box, and reads position and axis
 * directions straight from the matrix, so they always match whatever a subclass writes into world.
 */
using Microsoft.Xna.Framework;

namespace ObneVio.Graphics3D
{
    public abstract class Frame
    {
        #region Interface

        public Matrix World { get { return world; } }

        public Vector3 Position { get { return world.Translation; } }

        public Vector3 Direction { get { return world.Forward; } }

        public Vector3 Forward { get { return world.Forward; } }

        public Vector3 Backward { get { return world.Backward; } }

        public Vector3 Down { get { return world.Down; } }

        public Vector3 Left { get { return world.Left; } }

        public Vector3 Right { get { return world.Right; } }

        public Vector3 Up { get { return world.Up; } }

        public BoundingBox WorldAABB { get { return aabb; } }

        public Vector4 Color { get { return color; } set { color = value; } }

        public Color ColorRGB
        {
            get 
            {
                // Channels are expected in 0..1 and are truncated, not rounded: 0.5 becomes 127,
                // and alpha is always 255.
                return new Color((byte)(color.X * 255), (byte)(color.Y * 255), (byte)(color.Z * 255), (byte)255);
            }

            set
            {
                color.X = value.R / 255f;
                color.Y = value.G / 255f;
                color.Z = value.B / 255f;
                // Alpha is forced to 1 whatever the alpha of the incoming color.
                color.W = 1.0f;
            }
        }
        #endregion

        #region Implementation

        protected Matrix world = Matrix.Identity;

        protected Vector4 color = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);

        /// <summary>
        /// Starts inverted, with Min at float.MaxValue and Max at float.MinValue, so the box holds
        /// nothing until a subclass computes it.
        /// </summary>
        protected BoundingBox aabb = new BoundingBox(new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), new Vector3(float.MinValue, float.MinValue, float.MinValue));

        #endregion
    }
}
