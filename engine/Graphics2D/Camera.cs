/*
 * Holds a 2D camera's world position, rotation and zoom, plus a world rectangle kept centered on
 * that position, and builds the view matrix that SpritesManager hands to SpriteBatch.Begin. Each
 * setter only stores its value and clears isUpdated. The Matrix getter rebuilds the matrix lazily
 * on its next read. Position setters move the world rectangle around the new center, while the
 * width and height setters keep the rectangle's corner and move the center instead. Both
 * constructors build the matrix once, so it is valid before any setter runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObneVio.Graphics2D
{
	//-------------------------------------------------------------------

	public sealed class Camera
	{
		#region Class Fields

		private Vector2 position = Vector2.Zero;
		/// <summary>
		/// Kept in radians; the Rotation property reads and writes degrees.
		/// </summary>
		private float rotation = 0f;
		private Vector2 zoom = Vector2.One;

		private Matrix viewMatrix	= Matrix.Identity;

		/// <summary>
		/// Only its X, Y, Width and Height are used, as the world rectangle the camera looks at.
		/// </summary>
		private Viewport worldViewport;
		private Viewport screenViewport;

		/// <summary>
		/// Center of the screen viewport in the viewport's own coordinates; only the constructors
		/// set it.
		/// </summary>
		private Vector2 screenPosition = Vector2.Zero;

		/// <summary>
		/// False means viewMatrix no longer matches position, rotation or zoom.
		/// </summary>
		private bool isUpdated = false;
		
		#endregion


		#region Properties

		public Vector2 Position
		{
			get { return position; }
			set 
			{ 
				position = value;
                // Integer division and truncation toward zero: position.X 100.7 with width 801
                // gives 100.7 - 400 = -299.3, stored as -299.
                worldViewport.X = (int)(position.X - worldViewport.Width/2);
				worldViewport.Y = (int)(position.Y - worldViewport.Height/2);
				isUpdated = false;
			}
		}

		public float PositionX
		{
			get { return position.X; }
			set 
			{ 
				position.X = value;
				worldViewport.X = (int)(position.X - worldViewport.Width/2);
				isUpdated = false;
			}
		}

		public float PositionY
		{
			get { return position.Y; }
			set 
			{ 
				position.Y = value;
				worldViewport.Y = (int)(position.Y - worldViewport.Height/2);
				isUpdated = false;
			}
		}


		public Microsoft.Xna.Framework.Rectangle WorldViewport
		{
			get { return worldViewport.Bounds; }
		}

		public int WorldViewportWidth
		{
			get { return worldViewport.Width; }
			set 
			{ 
				worldViewport.Width = value;
				// The corner stays put and the center follows: X 0 with a new width of 800 puts
				// position.X at 400.
				position.X = worldViewport.X + worldViewport.Width/2;
				isUpdated = false;
			}
		}

		public int WorldViewportHeight
		{
			get { return worldViewport.Height; }
			set 
			{ 
				worldViewport.Height = value;
				position.Y = worldViewport.Y + worldViewport.Height/2;
				isUpdated = false;
			}
		}


		public float Rotation
		{
			get { return MathHelper.ToDegrees(rotation); }
			set 
			{ 
				rotation = MathHelper.ToRadians(value);
				isUpdated = false;
			}
		}

		public Vector2 Zoom
		{
			get { return zoom; }
			set 
			{ 
				zoom = value;
				isUpdated = false;
			}
		}


		public Viewport ScreenViewport
		{
			get { return screenViewport; }
		}

		/// <summary>
		/// Reading this after any setter rebuilds the matrix first, so callers never see a stale
		/// one.
		/// </summary>
		public Matrix Matrix
		{
			get
			{ 
				if ( !isUpdated) 
				{
					CalculateViewMatrix(); 
				}

				return viewMatrix;
			}
		}
		#endregion


		#region Constructor and Destructor Methods

		public Camera(Vector2 _worldCameraPosition, Viewport _screenViewPort)
		{
			// Only the screen size is checked, because the world rectangle copies it. A zero width
			// or height is rejected.
			if (_screenViewPort.Width == 0 || _screenViewPort.Height == 0)
			{
				throw new System.ArgumentNullException("_viewport.Width or _viewport.Height are 0");
			}

			screenViewport = _screenViewPort;	
			// The world rectangle starts the same size as the screen, so at zoom 1 one world unit
			// covers one screen pixel.
			worldViewport = _screenViewPort;
			
			position = _worldCameraPosition;
			worldViewport.X = (int)(position.X - worldViewport.Width/2);
			worldViewport.Y = (int)(position.Y - worldViewport.Height/2);

			screenPosition.X = screenViewport.Width/2;
			screenPosition.Y = screenViewport.Height/2;

			CalculateViewMatrix();
		}

		public Camera(Viewport _worldViewPort, Viewport _screenViewPort)
		{
			if (_screenViewPort.Width == 0 || _screenViewPort.Height == 0)
			{
				throw new System.ArgumentNullException("_screenViewport.Width or _screenViewport.Height are 0");
			}

			if (_worldViewPort.Width == 0 || _worldViewPort.Height == 0)
			{
				throw new System.ArgumentNullException("_worldViewPort.Width or _worldViewPort.Height are 0");
			}

			screenViewport	= _screenViewPort;	
			worldViewport	= _worldViewPort;
			
			// Here position is derived from the given rectangle, as its center.
			position.X = worldViewport.X + worldViewport.Width/2;
			position.Y = worldViewport.Y + worldViewport.Height/2;

			screenPosition.X = screenViewport.Width/2;
			screenPosition.Y = screenViewport.Height/2;

			CalculateViewMatrix();
		}

		#endregion


		#region Class Methods

		private void CalculateViewMatrix()
		{
			Vector3 v1 = new Vector3(position, 0f);
			Vector3 v2 = new Vector3(screenPosition, 0f);

			// XNA matrices apply left to right: move the camera position to the origin, scale,
			// rotate about it, then move to the screen center. For position (100,50), zoom 2, no
			// rotation and an 800x600 screen, world point (110,50) becomes (10,0), then (20,0),
			// then (420,300).
			viewMatrix =	Matrix.CreateTranslation(-v1) *
							Matrix.CreateScale(zoom.X, zoom.Y, 1f) * 
							Matrix.CreateRotationZ(rotation) * 
							Matrix.CreateTranslation(v2); 

			isUpdated = true;
		}

		#endregion
	}
	
	//-------------------------------------------------------------------
}
