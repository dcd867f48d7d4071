/*
 * A scene object whose transform comes either from position, rotation and scale or from a whole
 * world matrix passed to Set. Its world bounding box is the local box of its renderables carried
 * through that transform. Set overloads and renderable changes only raise flags; Update does the
 * work, first for a directly set world matrix, then for pending position, rotation and scale.
 * World and WorldAABB reflect a change only after Update runs.
 */
using Microsoft.Xna.Framework;

namespace ObneVio.Graphics3D
{
    public class Mesh : Element
    {
        private Vector3 position = Vector3.Zero;
        private Vector3 rotation = Vector3.Zero;
        private Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);

        private BoundingBox localBoundingBox = new BoundingBox(new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), new Vector3(float.MinValue, float.MinValue, float.MinValue));
        /// <summary>
        /// Scratch buffer shared by all Mesh instances; Update overwrites all eight entries before
        /// building the box from them.
        /// </summary>
        private static Vector3[] tempVertices = new Vector3[BoundingBox.CornerCount];

        /// <summary>
        /// updatedPosRotScale means world must be rebuilt from position, rotation and scale;
        /// updatedWorldMatrix means world was set directly and only the box needs redoing. Each Set
        /// overload raises one and clears the other.
        /// </summary>
        private bool updatedPosRotScale = true;
        private bool updatedWorldMatrix = true;

        public Mesh(string _name, bool _enabled)
        {
            type = ElementType.Mesh;
            id = this.GetHashCode();

            name = _name;
            enabled = _enabled;

            position = Vector3.Zero;

            rotation.X = MathHelper.ToRadians(0.0f);
            rotation.Y = MathHelper.ToRadians(0.0f);
            rotation.Z = MathHelper.ToRadians(0.0f);

            scale = new Vector3(1.0f, 1.0f, 1.0f);

            updatedPosRotScale = true;
            updatedWorldMatrix = false;

            color = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
            renderables = new System.Collections.Generic.List<Renderable>(5);

            Update();
        }

        public override void Update()
        {
            // A disabled mesh does nothing, but its flags stay raised, so changes made meanwhile
            // are applied on the first Update after it is enabled again.
            if (enabled)
            {
                if (updatedWorldMatrix)
                {
                    // The world box encloses the eight transformed local corners: a unit cube
                    // centred at the origin and turned 45 degrees about Y gives a box spanning
                    // about -0.707 to 0.707 in X and Z.
                    Vector3[] aabbVertices = localBoundingBox.GetCorners();
                    for (int a = 0; a < BoundingBox.CornerCount; a++) { tempVertices[a] = Vector3.Transform(aabbVertices[a], world); }
                    aabb = BoundingBox.CreateFromPoints(tempVertices);

                    updatedPosRotScale = false;
                    updatedWorldMatrix = false;
                }

                if (updatedPosRotScale)
                {
                    // Scale, then yaw about Y, pitch about X and roll about Z, then translation,
                    // as XNA row-vector matrices apply left to right: with scale 2 and position
                    // (1,0,0), local point (1,0,0) lands at (3,0,0).
                    Matrix transform = Matrix.CreateScale(scale) * Matrix.CreateFromYawPitchRoll(rotation.Y, rotation.X, rotation.Z);
                    world = transform * Matrix.CreateTranslation(position);

                    Vector3[] aabbVertices = localBoundingBox.GetCorners();
                    for (int a = 0; a < BoundingBox.CornerCount; a++) { tempVertices[a] = Vector3.Transform(aabbVertices[a], world); }
                    aabb = BoundingBox.CreateFromPoints(tempVertices);

                    updatedPosRotScale = false;
                    updatedWorldMatrix = false;
                }
                
            }
        }

        public override void AddToDraw()
        {
            if (enabled)
            {
                for (int a = 0; a < renderables.Count; a++)
                {
                    // Passes itself as the Frame, so the renderable draws once more using this
                    // mesh's World.
                    renderables[a].AddToDraw(this); // Frame Pattern
                }
            }
        }

        /// <summary>
        /// Takes the matrix as is; position, rotation and scale are left untouched, so a later
        /// position-based Set rebuilds world from them and discards this matrix.
        /// </summary>
        public void Set(Matrix _world)
        {
            world = _world;

            updatedWorldMatrix = true;
            updatedPosRotScale = false;

            changed = true;
        }

        public void Set(Vector3 _position)
        {
            position = _position;

            updatedPosRotScale = true;
            updatedWorldMatrix = false;

            changed = true;
        }

        public void Set(Vector3 _position, Vector3 _rotation)
        {
            position = _position;

            // Angles arrive in degrees and are stored in radians: 90 becomes about 1.5708.
            rotation.X = MathHelper.ToRadians(_rotation.X);
            rotation.Y = MathHelper.ToRadians(_rotation.Y);
            rotation.Z = MathHelper.ToRadians(_rotation.Z);

            updatedPosRotScale = true;
            updatedWorldMatrix = false;

            changed = true;
        }

        public void Set(Vector3 _position, Vector3 _rotation, Vector3 _scale)
        {
            position = _position;

            rotation.X = MathHelper.ToRadians(_rotation.X);
            rotation.Y = MathHelper.ToRadians(_rotation.Y);
            rotation.Z = MathHelper.ToRadians(_rotation.Z);

            scale = _scale;

            updatedPosRotScale = true;
            updatedWorldMatrix = false;

            changed = true;
        }

        public override void AddRenderable(Renderable _renderable)
        {
            renderables.Add(_renderable);

            UpdateLocalBoundingBox();
        }

        public override void RemoveRenderable(Renderable _renderable)
        {
            renderables.Remove(_renderable);

            UpdateLocalBoundingBox();
        }

        public override void ClearAllRenderables()
        {
            renderables.Clear();

            UpdateLocalBoundingBox();
        }

        public void UpdateLocalBoundingBox()
        {
            // Starts from an inverted box so the first corner seen sets both Min and Max; with no
            // renderables the box stays inverted.
            Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

            localBoundingBox.Min = min;
            localBoundingBox.Max = max;

            for (int a = 0; a < renderables.Count; a++) // Composite + Frame Pattern
            {
                // Unions the corners of every renderable's local box: boxes (0,0,0)-(1,1,1) and
                // (-1,0,0)-(0,2,0) give (-1,0,0)-(1,2,1).
                Vector3[] points = renderables[a].LocalAABB.GetCorners();

                for (int b = 0; b < points.Length; b++)
                {
                    if (points[b].X < localBoundingBox.Min.X) localBoundingBox.Min.X = points[b].X;
                    if (points[b].Y < localBoundingBox.Min.Y) localBoundingBox.Min.Y = points[b].Y;
                    if (points[b].Z < localBoundingBox.Min.Z) localBoundingBox.Min.Z = points[b].Z;

                    if (points[b].X > localBoundingBox.Max.X) localBoundingBox.Max.X = points[b].X;
                    if (points[b].Y > localBoundingBox.Max.Y) localBoundingBox.Max.Y = points[b].Y;
                    if (points[b].Z > localBoundingBox.Max.Z) localBoundingBox.Max.Z = points[b].Z;
                }
            }

            // the world AABB follows the new local box on the next Update
            if (!updatedPosRotScale) updatedWorldMatrix = true;

            changed = true;
        }
    }
}
