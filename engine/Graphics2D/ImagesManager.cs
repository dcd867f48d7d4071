/*
 * Keeps a registry of Image objects, both by name and in insertion order, and a per-frame queue of
 * images drawn in one SpriteBatch pass. Images are registered through AddImage and queued with
 * AddToDraw. Draw renders the queue between one Begin and End using the configured states, then
 * empties it, so images must be queued again every frame. LoadContent creates the SpriteBatch and
 * must run before a Draw with a nonempty queue. UnloadContent disposes the batch and tells each
 * registered image to unload.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ObneVio.Graphics2D
{
	//-------------------------------------------------------------------

	public class ImagesManager
	{
		#region Class Fields

		Game game = null;

		/// <summary>
		/// Name lookup and duplicate check. It holds the same images as imagesList, and AddImage,
		/// RemoveImage and ClearImages change both together.
		/// </summary>
		private Dictionary<string, Image> imagesDictionary = null;
		/// <summary>
		/// Registration order, used for index access and for the load and unload loops.
		/// </summary>
		private List<Image> imagesList = null;
		/// <summary>
		/// Images queued for the next Draw. Nothing stops the same image from being queued twice,
		/// and it is emptied after each nonempty Draw.
		/// </summary>
		private List<Image> renderList = null;

		internal ContentManager contentManager;

		/// <summary>
		/// Null until LoadContent and again after UnloadContent or Dispose.
		/// </summary>
		private SpriteBatch spriteBatch;

		/// <summary>
		/// Size of the queue when the last Draw started.
		/// </summary>
		private int drawnImages = 0;
		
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


		/// <summary>
		/// Returns the same field as DrawnImages.
		/// </summary>
		public int RenderedImages 
		{ 
			get{ return drawnImages; } 
		}

		public int ImagesCount 
		{ 
			get{ return imagesList.Count; } 
		}

		public int DrawnImages 
		{ 
			get{ return drawnImages; } 
		}

		#endregion


		#region Constructor and Destructor Methods

		public ImagesManager(Game _game, ContentManager _contentManager)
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
			
			imagesDictionary = new Dictionary<string, Image>(10);
			imagesList = new List<Image>(10);

			renderList = new List<Image>(10);
		}

		/// <summary>
		/// Sets the collections, the batch and the content manager to null. Members that use them
		/// can't run afterwards. The images themselves are not told to unload.
		/// </summary>
		public void Dispose()
		{
			if (renderList != null)
			{
				renderList.Clear();
				renderList = null;
			}

			if (imagesList != null) 
			{
				imagesList.Clear();
				imagesList = null;
			}

			if (imagesDictionary != null) 
			{
				imagesDictionary.Clear();
				imagesDictionary = null;
			}

			if (spriteBatch != null)
			{
				spriteBatch.Dispose();
				spriteBatch = null;
			}

			contentManager = null;
		}

		#endregion

		#region Public Class Methods

		//---------------------------------------------------------------

		public void LoadContent() 
		{
			// A new batch is made on every call, and the images load after it.
			spriteBatch = new SpriteBatch(game.GraphicsDevice);
			
			for (int i = 0; i < imagesList.Count; i++)
			{
				imagesList[i].LoadContent();	
			}
		}

		//---------------------------------------------------------------

		public void UnloadContent() 
		{
			// Safe to call before LoadContent, since the batch is only disposed if it exists.
			if (spriteBatch != null)
			{
				spriteBatch.Dispose();
			}
			spriteBatch = null;
			
			for (int i = 0; i < imagesList.Count; i++)
			{
				imagesList[i].UnloadContent();	
			}
		}

		//---------------------------------------------------------------

		public void Draw(float _timeStep) 
		{
			// Taken before drawing, so an empty queue reports 0.
			drawnImages = renderList.Count;

			if (renderList.Count > 0)
			{
				// Needs the batch from LoadContent. Every queued image shares this one Begin with
				// the same states and effect.
				spriteBatch.Begin(	spriteSortMode, blendState, 
									samplerState, depthStencilState, 
									rasterizerState, effect);
				
				for (int i = 0; i < renderList.Count; i++)
				{
					renderList[i].Draw(_timeStep, spriteBatch);
				}

				spriteBatch.End();

				// Cleared only after End, so every queued image is drawn exactly once this frame.
				renderList.Clear();
			}
		}
		
		//---------------------------------------------------------------

		public Image GetImage(string _name)
		{
			// An unknown name throws. A null name makes the dictionary throw
			// ArgumentNullException.
			if (imagesDictionary.ContainsKey(_name) == false)
			{
				throw new System.SystemException("This image " + _name + " it is not loaded.");
			}

			return imagesDictionary[_name];
		}
		
		//---------------------------------------------------------------

		public Image GetImage(int _index)
		{
			// Negative indexes are clamped rather than rejected: -3 returns the first image, but
			// an empty registry still throws below.
			if (_index < 0)
			{
				_index = 0;
			}

			if (_index >= imagesList.Count)
			{
				throw new System.ArgumentOutOfRangeException("_index", "_index out of range on ImagesManager Get()");
			}

			return imagesList[_index];
		}
		
		//---------------------------------------------------------------

		public bool IsImageLoaded(string _name)
		{
			if (imagesDictionary.ContainsKey(_name) == false)
			{
				return false;
			}

			return true;
		}
		
		//---------------------------------------------------------------

		public bool RemoveImage(string _name)
		{
			if (imagesDictionary.ContainsKey(_name) == false)
			{
				return false;
			}

			// Removes the first matching entry from the list. An image already queued this frame
			// stays queued until the next Draw.
			imagesList.Remove(imagesDictionary[_name]);	
			imagesDictionary.Remove(_name);

			return true;
		}

		
		//---------------------------------------------------------------

		public void ClearImages(bool _contentManagerToo)
		{
			// ContentManager.Unload releases every asset that manager loaded, not only the assets
			// used by these images.
			if (_contentManagerToo && contentManager != null)
			{
				contentManager.Unload();	
			}
			
			imagesDictionary.Clear();
			imagesList.Clear();  
			renderList.Clear();
		}
		
		#endregion
		
		#region Internal Class Methods

		//---------------------------------------------------------------

		internal void AddToDraw(Image _image)
		{
			// Does not check that the image is registered.
			if (_image == null)
			{
				throw new System.ArgumentNullException("_image = null");
			}

			renderList.Add(_image);
		}

		//---------------------------------------------------------------

		internal void AddImage(Image _image)
		{
			if (_image == null)
			{
				throw new System.ArgumentNullException("_image = null");
			}

			// Duplicates are rejected before either collection changes, so the dictionary and list
			// stay in step.
			if (imagesDictionary.ContainsKey(_image.Name) == true)
			{
				throw new System.SystemException("This image " + _image.Name + "  is already loaded.");
			}
		
			imagesDictionary.Add(_image.Name, _image);
			imagesList.Add(_image);
		}

		#endregion
	}

	//-------------------------------------------------------------------

}
