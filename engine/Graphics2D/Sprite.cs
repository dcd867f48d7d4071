/*
 * A textured 2D sprite that registers itself with a SpritesManager when constructed, and that the
 * manager draws. The constructor loads the texture through the manager's ContentManager and uses
 * the texture bounds as both source and target rectangle. It then puts the origin at the
 * rectangle's center and places the sprite so that position is that center. Position and
 * TargetArea are kept in step, and setting either recomputes the other from the origin. AddToDraw
 * queues the sprite for the manager's next Draw. The manager's LoadContent and UnloadContent call
 * the internal methods of the same names.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace ObneVio.Graphics2D
{

	//-------------------------------------------------------------------

	public class Sprite
	{
		#region Class Fields

		protected SpritesManager spritesManager = null;

		/// <summary>
		/// Key in the manager's dictionary; AddSprite rejects a name already used.
		/// </summary>
		protected string spriteName = "";

		protected Rectangle sourceArea;
		protected Rectangle targetArea;

		/// <summary>
		/// Half the target size, in whole pixels. It is passed to SpriteBatch.Draw as the pivot, so
		/// rotation and scale happen around it.
		/// </summary>
		protected Vector2 origen = Vector2.Zero;
		protected Vector2 position = Vector2.Zero;

		protected string textureName = "";
		protected Texture2D texture;
		/// <summary>
		/// Kept in radians; the Rotation property uses degrees.
		/// </summary>
		protected float rotation = 0f;
		protected Color color = Color.White;
		/// <summary>
		/// One factor for both axes.
		/// </summary>
		protected float scale = 1f;

		protected float layerDepth = 0f;
		protected SpriteEffects spriteEffects = SpriteEffects.None;

		#endregion
		
		
		#region Properties

		//---------------------------------------------------------------

		public string Name
		{
			get { return spriteName; }
		}		
		
		//---------------------------------------------------------------

		public Rectangle SourceArea
		{
			get { return sourceArea; }
			// Changes only the texture region. The origin and target rectangle stay as they were.
			set {sourceArea = value;}
		}	

		//---------------------------------------------------------------
		
		public Rectangle TargetArea
		{
			get { return targetArea; }
			set 
			{
				// Origin and center follow the new rectangle: (10,20,64,33) gives an origin of
				// (32,16), with 33 / 2 truncated, and a position of (42,36).
				targetArea = value;
				origen.X = targetArea.Width/2;
				origen.Y = targetArea.Height/2;
				position.X =	targetArea.X + origen.X;
				position.Y = targetArea.Y + origen.Y;
			}
		}
		
		//---------------------------------------------------------------

		public Vector2 Position
		{
			get { return position; }
			set 
			{
				position = value;
				// Truncated toward zero: position.X 42.9 with origin 32 gives 10.
				targetArea.X = (int)(position.X	- origen.X);
				targetArea.Y = (int)(position.Y - origen.Y);
			}
		}
		
		//---------------------------------------------------------------

		public float PositionX
		{
			get { return position.X; }
			set 
			{
				position.X = value;
				targetArea.X = (int)(position.X	- origen.X);
			}
		}
		
		//---------------------------------------------------------------

		public float PositionY
		{
			get { return position.Y; }
			set 
			{
				position.Y = value;
				targetArea.Y = (int)(position.Y	- origen.Y);
			}
		}

		//---------------------------------------------------------------

		public Vector2 Origen
		{
			get { return origen; }
		}
		
		//---------------------------------------------------------------

		public string TextureName
		{
			get { return textureName; }
		}		
		
		//---------------------------------------------------------------

		public Texture2D Texture
		{
			get { return texture; }
		}
		
		//---------------------------------------------------------------

		public Color Color
		{
			get { return color; }
			set { color = value; }
		}
		
		//---------------------------------------------------------------

		public float Rotation
		{
			get { return MathHelper.ToDegrees(rotation); }
			// Converted from degrees.
			set { rotation = MathHelper.ToRadians(value); }
		}

		//---------------------------------------------------------------

		public float Scale
		{
			get { return scale; }
			set { scale = value; }
		}

		//---------------------------------------------------------------


		public float LayerDepth
		{
			get { return layerDepth; }
			set { layerDepth = value; }
		}
		
		//---------------------------------------------------------------

		public SpriteEffects SpriteEffects
		{
			get { return spriteEffects; }	
			set { spriteEffects = value; }	
		}
		
		#endregion


		#region Constructor and Destructor Methods

		//---------------------------------------------------------------

		public Sprite(	SpritesManager _spritesManager, string _spriteName,	 
						string _textureName, Vector2 _position) 
		{
			// Only the manager is checked here. AddSprite checks the name at the end of the
			// constructor.
			if (_spritesManager == null)
			{
				throw new System.ArgumentNullException("_spriteManager = null");
			}

			spritesManager = _spritesManager;
			spriteName = _spriteName;
			textureName = _textureName;
			
			// Must run before texture.Bounds is read below. ContentManager.Load throws if the
			// asset can't be found.
			LoadContent();

			sourceArea = texture.Bounds;
			targetArea = sourceArea;
			
			origen.X = targetArea.Width/2;
			origen.Y = targetArea.Height/2;

			position = _position;

			// Same corner calculation as the Position setter, done directly on the fields.
			targetArea.X = (int)(position.X	- origen.X);
			targetArea.Y = (int)(position.Y - origen.Y);

			// Registration comes last. A duplicate name therefore throws after the texture has
			// loaded, and this sprite is left unregistered.
			spritesManager.AddSprite(this);
		}

		#endregion
		
		#region Class Methods

		//---------------------------------------------------------------

		public void AddToDraw()
		{
			// Queues the sprite for the manager's next Draw only; it has to be called again each
			// frame.
			spritesManager.AddToDraw(this);
		}

		//---------------------------------------------------------------

		internal void LoadContent()
		{
			// ContentManager caches assets by name, so sprites with the same texture name share
			// one Texture2D.
			texture = spritesManager.contentManager.Load<Texture2D>(textureName);	
		}
		
		//---------------------------------------------------------------

		internal void UnloadContent() 
		{
			// Only drops the reference. The texture belongs to the ContentManager.
			texture = null;
		}
		
		//---------------------------------------------------------------

		internal virtual void Draw(float _timeStep, SpriteBatch _spriteBatch)
		{			
			// Drawn at position with sourceArea times scale. The target rectangle's size has no
			// effect on what appears.
			_spriteBatch.Draw(texture, position, sourceArea, color, 
									rotation, origen, scale, spriteEffects, layerDepth);
		}

		#endregion
	}

	//-------------------------------------------------------------------
}
