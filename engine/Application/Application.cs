/*
 * Runs the engine's XNA game loop. The constructor creates the graphics device manager and a
 * StagesManager, then calls OnConstructor so that a derived game can register its stages. Each
 * Game override passes its call to the StagesManager and converts GameTime to elapsed seconds as a
 * float. Initialize, Update, BeginDraw, Draw, EndDraw and the activation handlers call the base
 * Game method after the stages. LoadContent, UnloadContent, BeginRun and EndRun never call the
 * base. Draw clears the back buffer before any stage draws.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace ObneVio.Application
{
    /// <summary>
    /// The game: it creates the graphics device and the StagesManager, and forwards every call of the game loop to the stages.
    /// </summary>
    public class Application : Game
    {
        #region Variables

        protected GraphicsDeviceManager graphicsDeviceManager;
        protected ContentManager contentManager;
        protected StagesManager stagesManager;

        #endregion

        #region Properties

        public StagesManager StagesManager { get { return this.stagesManager; } }

        #endregion

        public Application()
        {
            this.graphicsDeviceManager = new GraphicsDeviceManager(this);
            this.contentManager = Content;
            this.stagesManager = new StagesManager();

            // This runs only after stagesManager exists, so an override can call
            // StagesManager.AddStage. A derived class's own constructor body runs after this call,
            // so any field that body sets is not yet assigned here.
            OnConstructor();
        }

        /// <summary>
        /// Override it to add the stages, then call the base.
        /// </summary>
        protected virtual void OnConstructor()
        {
        }

        protected override void Initialize()
        {
            // Stages are initialized before base.Initialize, which in XNA goes on to call
            // LoadContent, so every stage gets Initialize before LoadContent.
            this.stagesManager.Initialize();
            base.Initialize();
        }

        protected override void LoadContent()
        {
            this.stagesManager.LoadContent();
        }

        protected override void UnloadContent()
        {
            this.stagesManager.UnloadContent();
        }

        protected override void BeginRun()
        {
            this.stagesManager.BeginRun();
        }

        protected override void Update(GameTime _gameTime)
        {
            // For a frame of 1/60 second the stages receive about 0.0167. Draw uses the same
            // conversion.
            this.stagesManager.Update((float)_gameTime.ElapsedGameTime.TotalSeconds);
            base.Update(_gameTime);
        }

        protected override void EndRun()
        {
            this.stagesManager.EndRun();
        }

        protected override bool BeginDraw()
        {
            // The stages get BeginDraw even when the base returns false and XNA skips that frame's
            // Draw.
            this.stagesManager.BeginDraw();
            return base.BeginDraw();
        }

        protected override void Draw(GameTime _gameTime)
        {
            // Clearing comes first, so the stages draw over the CornflowerBlue fill.
            GraphicsDevice.Clear(Color.CornflowerBlue);
            this.stagesManager.Draw((float)_gameTime.ElapsedGameTime.TotalSeconds);
            base.Draw(_gameTime);
        }

        protected override void EndDraw()
        {
            this.stagesManager.EndDraw();
            base.EndDraw();
        }

        protected override void OnActivated(object _sender, EventArgs _args)
        {
            this.stagesManager.OnActivated(_sender, _args);
            base.OnActivated(_sender, _args);
        }

        protected override void OnDeactivated(object _sender, EventArgs _args)
        {
            this.stagesManager.OnDeactivated(_sender, _args);
            base.OnDeactivated(_sender, _args);
        }

        protected override void Dispose(bool _disposing)
        {
            // Stages are disposed only on an explicit Dispose, not on a finalizer pass.
            if (_disposing && this.stagesManager != null)
            {
                this.stagesManager.Dispose();
            }
            base.Dispose(_disposing);
        }
    }
}
