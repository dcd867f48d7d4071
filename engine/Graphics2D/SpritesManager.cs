/*
 * Registers Sprite objects by name and in order, like ImagesManager does for images, and adds a
 * per-frame camera list. Sprites register themselves through AddSprite from their constructor.
 * Each frame, the caller queues sprites with Sprite.AddToDraw and cameras with AddCamera, then
 * calls Draw. Draw renders the whole sprite queue once per camera, each time into that camera's
 * screen viewport with its view matrix, and then empties both lists, so sprites and cameras must
 * both be added again every frame. LoadContent creates the SpriteBatch and must run before the
 * first Draw that has sprites and a camera.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ObneVio.Graphics2D
{
	//-------------------------------------------------------------------

	public sealed class SpritesManager
	{
		#region Class Fields

		private Game game = null;

		/// <summary>
		/// Name lookup and duplicate check, kept in step with spritesList by AddSprite,
		/// RemoveSprite and ClearSprites.
		/// </summary>
		private Dictionary<string, Sprite> spritesDictionary = null;
		private List<Sprite> spritesList = null;
		/// <summary>
		/// Queue for the next Draw; the same sprite may be queued more than once.
		/// </summary>
		private List<Sprite> renderList = null;
		/// <summary>
		/// Cameras for the next Draw, cleared after every Draw that had at least one.
		/// </summary>
		private List<Camera> cameraList = null;

		internal ContentManager contentManager;

		private SpriteBatch spriteBatch;

		/// <summary>
		/// Sprite draws in the last frame, counted once per camera: 5 sprites and 2 cameras give
		/// 10.
		/// </summary>
		private int drawnSprites = 0;
		
		private SpriteSortMode spriteSortMode = SpriteSortMode.Deferred;

		private BlendState blendState = BlendState.AlphaBlend;
		private SamplerState samplerState = SamplerState.LinearClamp;
		private DepthStencilState depthStencilState = DepthStencilState.Default;
		private RasterizerState rasterizerState = RasterizerState.CullNone;
		private Effect effect = null;
		
		#endregion

		#region Properties

		public SpriteSortMode SpriteSortMode 
		{ 
			get{ return spriteSortMode; } 
			set { spriteSortMode = value; } 
		}

		public BlendState BlendState 
		{ 
			get{ return blendState; } 
			set{ blendState = value; } 
		}

		public SamplerState SamplerState 
		{ 
			get{ return samplerState; } 
			set{ samplerState = value; } 
		}

		public DepthStencilState DepthStencilState 
		{ 
			get{ return depthStencilState; } 
			set{ depthStencilState = value; } 
		}

		public RasterizerState RasterizerState 
		{ 
			get{ return rasterizerState; } 
			set{ rasterizerState = value; } 
		}

		public Effect Effect 
		{ 
			get{ return effect; } 
			set{ effect = value; } 
		}

		public int SpritesCount 
		{ 
			get{ return spritesList.Count; } 
		}

		public int DrawnSprites 
		{ 
			get{ return drawnSprites; } 
		}
		
		#endregion
		
		#region Constructor and Destructor Methods

		public SpritesManager(	Game _game, 
								ContentManager _contentManager	)
		{
			if (_game == null)
			{
				throw new System.ArgumentNullException("_game = NULL on ImagesManager Contructor");
			}
			game = _game;

			if (_contentManager == null)
			{
				throw new System.ArgumentNullException("_contentManager = NULL on ImagesManager Contructor");
			}
			contentManager = _contentManager;
			
			spritesDictionary = new Dictionary<string, Sprite>(10);
			spritesList = new List<Sprite>(10);

			renderList = new List<Sprite>(10);
			cameraList = new List<Camera>(2);

			blendState = BlendState.AlphaBlend;
		}

		public void Dispose()
		{
			// Only drops the reference; the ContentManager's assets are not unloaded here.
			contentManager = null;

			if (spriteBatch != null)
			{
				spriteBatch.Dispose();
				spriteBatch = null;
			}

			if (cameraList != null)
			{
				cameraList.Clear();
				cameraList = null;
			}

			if (renderList != null)
			{
				renderList.Clear();
				renderList = null;
			}

			if (spritesList != null)
			{
				spritesList.Clear();
				spritesList = null;
			}

			if (spritesDictionary != null) 
			{	
				spritesDictionary.Clear();
				spritesDictionary = null;
			}
		}

		#endregion

		#region Class Methods

		//---------------------------------------------------------------

		public void LoadContent() 
		{
			// A new batch is made on every call, and then each registered sprite reloads its
			// texture.
			spriteBatch = new SpriteBatch(game.GraphicsDevice);
			
			for (int i = 0; i < spritesList.Count; i++)
			{
				spritesList[i].LoadContent();	
			}
		}

		//---------------------------------------------------------------

		public void UnloadContent() 
		{
			// Safe to call before LoadContent.
			if (spriteBatch != null)
			{
				spriteBatch.Dispose();
			}
			spriteBatch = null;
			
			for (int i = 0; i < spritesList.Count; i++)
			{				
				spritesList[i].UnloadContent();	
			}
		}

		//---------------------------------------------------------------

		public void Draw(float _timeStep) 
		{
			// Computed before the branch. With no cameras it is 0 anyway, since 5 × 0 = 0.
			drawnSprites = renderList.Count * cameraList.Count;
			
			if (cameraList.Count > 0)
			{
				if (renderList.Count > 0)
				{
					// Saved so it can be restored after the per-camera switches. Without that,
					// later drawing would land in the last camera's viewport.
					Viewport vp = game.GraphicsDevice.Viewport;
						
					for (int i = 0; i < cameraList.Count; i++)
					{
						// Each pass is confined to this camera's screen region.
						game.GraphicsDevice.Viewport = cameraList[i].ScreenViewport;

						// The camera's Matrix rebuilds itself first if any of its settings changed
						// since the last read.
						spriteBatch.Begin(	spriteSortMode, blendState, 
											samplerState, depthStencilState, 
											rasterizerState, effect, 
											cameraList[i].Matrix	);
								

						for (int j = 0; j < renderList.Count; j++)
						{
							renderList[j].Draw(_timeStep, spriteBatch);
						}

						spriteBatch.End();
					}
				
					game.GraphicsDevice.Viewport = vp;
				
					// Cleared only after every camera has drawn the queue.
					renderList.Clear();
				}	

				// Cameras are dropped even when no sprites were queued.
				cameraList.Clear();
			} 
			else
			{
				drawnSprites = 0;

				// with no camera nothing is drawn this frame: the queued sprites are dropped, as the cameras are after a draw
				renderList.Clear();
			}
		}

		//---------------------------------------------------------------

		public void AddCamera(Camera _camera)
		{
			if (_camera == null)
			{
				throw new System.ArgumentNullException("_camera = null");
			}

			// No duplicate check: adding the same camera twice draws the queue twice.
			cameraList.Add(_camera);
		}
		
		//---------------------------------------------------------------

		public Sprite GetSprite(string _name)
		{
			if (spritesDictionary.ContainsKey(_name) == false)
			{
				// An unknown name throws. A null name makes the dictionary throw
				// ArgumentNullException.
				throw new System.SystemException("This sprite "+_name+"it is not loaded.");
			}

			return spritesDictionary[_name];
		}
		
		//---------------------------------------------------------------

		public Sprite GetSprite(int _index)
		{
			if (_index < 0)
			{
				// Negative indexes are clamped: -1 returns the first sprite, but an empty registry
				// still throws below.
				_index = 0;
			}

			if (_index >= spritesList.Count)
			{
				throw new System.ArgumentOutOfRangeException("_index", "_index out of range on SpritesManager Get()");
			}

			return spritesList[_index];
		}
		
		//---------------------------------------------------------------

		public bool IsSpriteLoaded(string _name)
		{
			if (spritesDictionary.ContainsKey(_name) == false)
			{
				return false;
			}

			return true;
		}
		
		//---------------------------------------------------------------

		public bool RemoveSprite(string _name)
		{
			if (spritesDictionary.ContainsKey(_name) == false)
			{
				return false;
			}

			// The sprite leaves the registry but keeps its manager reference. It can still queue
			// itself with AddToDraw and would still be drawn.
			spritesList.Remove(spritesDictionary[_name]);	
			spritesDictionary.Remove(_name);

			return true;
		}

		//---------------------------------------------------------------

		public void ClearSprites(bool _contentManagerToo)
		{
			if (_contentManagerToo == true && contentManager != null)
			{
				// Unload disposes every asset this ContentManager loaded, including textures still
				// held by Sprite objects.
				contentManager.Unload();	
			}
			
			spritesDictionary.Clear();
			spritesList.Clear();  
			renderList.Clear();
		}
		
		//---------------------------------------------------------------

		internal void AddToDraw(Sprite _sprite)
		{
			if (_sprite == null)
			{
				throw new System.ArgumentNullException("_sprite = null");
			}

			// Does not check that the sprite is registered.
			renderList.Add(_sprite);
		}

		//---------------------------------------------------------------

		internal void AddSprite(Sprite _sprite)
		{
			if (_sprite == null)
			{
				throw new System.ArgumentNullException("_sprite = null");
			}

			// Checked before either collection changes, so the dictionary and list stay in step.
			if (spritesDictionary.ContainsKey(_sprite.Name) == true)
			{
				throw new System.SystemException("This sprite " + _sprite.Name + " is already loaded.");
			}
		
			spritesDictionary.Add(_sprite.Name, _sprite);
			spritesList.Add(_sprite);
		}

		#endregion

	}
	//-------------------------------------------------------------------
}
