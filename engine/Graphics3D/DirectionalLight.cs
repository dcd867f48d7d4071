// -----------------------------------------------------------------------------------------
//	DirectionalLight.cs
// -----------------------------------------------------------------------------------------
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using ObneVio.Graphics3D;
using ObneVio.Mathematics;

namespace ObneVio.Graphics3D
{
	/// <summary>
	/// Models a directional light as a look-at camera from a position toward a target. Set stores
	/// new points and raises the updated and changed flags. Update rebuilds view, inverse world, a
	/// square perspective projection, its frustum and an unbounded box, but only while the light is
	/// enabled and flagged. AddToDraw hands the light to each attached renderable.
	/// </summary>
	public sealed class DirectionalLight : Light
	{
		#region Fields
			private Vector3 position;
			private Vector3 target;
		#endregion

		#region Properties
			/// <summary>
			/// X and Y of the angle from the target to the position are converted to degrees, while
			/// Z is returned as the helper gives it.
			/// </summary>
			public Vector3 Rotation { get { Vector3 toR = Mathematics.Mathematics.AngleTo(target, position); toR.X = MathHelper.ToDegrees(toR.X); toR.Y = MathHelper.ToDegrees(toR.Y); return toR; } }
			/// <summary>
			/// This is derived from world, so it reflects the last Update that ran, not a Set that
			/// is still pending.
			/// </summary>
			public Quaternion Orientation { get { Quaternion toR; Quaternion.CreateFromRotationMatrix(ref world, out toR); return toR; } }
		#endregion

		public DirectionalLight(string _name, bool _enabled)
		{
			type = ElementType.DirectionalLight;
			id = GetHashCode();
			name = _name;
			enabled = _enabled;
			position = new Vector3(10.0f, 10.0f, 10.0f);
			target = Vector3.Zero;
			range = 10000.0f;
			diffuseColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
			specularColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
			spotInnerConeRadians = MathHelper.ToRadians(90.0f);
			spotOuterConeRadians = MathHelper.ToRadians(90.0f);
			renderables = new List<Renderable>(5);
			shadowMap = null;
			color = diffuseColor;
          
            updated = true;
			// Update runs here because updated is true; if the light starts disabled, the matrices
			// stay unbuilt until it is enabled and Update is called again.
			Update();
		}

        public override void Update()
        {
            if (enabled && updated)
            {
                view = Matrix.CreateLookAt(position, target, Vector3.Up);
                world = Matrix.Invert(view);
                projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), 1.0f, 0.01f, range);
	            viewProjection = view * projection;
	            boundingFrustum = new BoundingFrustum(viewProjection);
	            // The box spans the full float range, so it encloses any finite bounds.
	            aabb = new BoundingBox(new Vector3(float.MinValue, float.MinValue, float.MinValue), new Vector3(float.MaxValue, float.MaxValue, float.MaxValue));
                updated = false;
            }
        }
        public override void AddToDraw()
        {
            if (enabled)
            {
                for (int i = 0; i < renderables.Count; i++)
                    renderables[i].AddToDraw(this);
            }
        }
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
    }
}
