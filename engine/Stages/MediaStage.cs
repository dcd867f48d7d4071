using System;
using System.Collections.Generic;
using ObneVio.Application;
using ObneVio.Media;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using ObneVio;
using Microsoft.Xna.Framework.Input;

namespace ObneVio.Stages
{
    /// <summary>
    /// Stage that owns a MediaManager and the ContentManager it loads from. It does no per-frame
    /// work.
    /// </summary>
    public class MediaStage : Stage
    {
        #region Variables

        private string name = "SoundsStage";
        private MediaManager mediaManager;
        private ContentManager contentManager;

        #endregion

        #region Properties

        public override String Name { get { return name; } }
        public override Boolean Enabled
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }
        public MediaManager MediaManager { get { return this.mediaManager; } }
        
        #endregion

        public MediaStage(Application.Application _application, bool _enabled, String _name, String _contentRootDirectory) : base(_application)
        {
            this.name = _name;
            // The content manager is created first because the MediaManager is built on it. Media
            // is read from this root directory.
            this.contentManager = new ContentManager(_application.Services, _contentRootDirectory);
            this.mediaManager = new MediaManager(this.contentManager);
            this.enabled = _enabled;
        }
        /// <summary>
        /// Inizzializzazione dello stage
        /// </summary>
        public override void Initialize() {}
        /// <summary>
        /// Deallocazione dello stage
        /// </summary>
        public override void Dispose()
        {
            // The MediaManager is disposed before the content manager it was built on. Each field
            // is set to null, so a second Dispose does nothing.
            if (this.mediaManager != null)
            {
                this.mediaManager.Dispose();
                this.mediaManager = null;
            }

            if (this.contentManager != null)
            {
                this.contentManager.Dispose();
                this.contentManager = null;
            }
        }
        /// <summary>
        /// Caricamento del contenuto dello stage
        /// </summary>
        public override void LoadContent() 
        {
            // Nothing is loaded here; the stage is only marked as fully loaded. Media loading goes
            // through MediaManager.
            this.contentLoaded = true;
            this.contentLoadedPercentual = 100.0f;
        }
        /// <summary>
        /// Scarico del contenuto dello stage
        /// </summary>
        public override void UnloadContent() 
        {
            this.contentLoaded = false;
            this.contentLoadedPercentual = 0.0f;
        }
        /// <summary>
        /// Gestione del Begin dello stage
        /// </summary>
        public override void BeginRun() { }
        /// <summary>
        /// Gestione Update dello stage
        /// </summary>
        /// <param name="_time">GameTime</param>
        public override void Update(float _time) 
        {
        }
        /// <summary>
        /// Gestione del End dello stage
        /// </summary>
        public override void EndRun() { }
        /// <summary>
        /// Gestisce il begin della chiamata di Draw dello stage
        /// </summary>
        public override void BeginDraw() { }
        /// <summary>
        /// Gestisce le chiamate di Draw dello stage
        /// </summary>
        /// <param name="_time">GameTime</param>
        public override void Draw(float _time) 
        {
        }
        /// <summary>
        /// Gestisce la fine della chiamata di Draw dello stage
        /// </summary>
        public override void EndDraw() { }
        /// <summary>
        /// Gestisce un evento ricevuto dalla chiamata di Activated
        /// </summary>
        /// <param name="_sender">Mittente</param>
        /// <param name="_args">Parametri</param>
        public override void OnActivated(object _sender, EventArgs _args) { }
        /// <summary>
        /// Gestisce un evento ricevuto dalla chiamata di Deactivated
        /// </summary>
        /// <param name="_sender">Mittente</param>
        /// <param name="_args">Parametri</param>
        public override void OnDeactivated(object _sender, EventArgs _args) { }
        public override void ShowMissingRequirementMessage(Exception _exception) { }
        /// <summary>
        /// Reports only the stage name, in the shared info list, which is cleared on each call.
        /// </summary>
        public override List<String> Info()
        {
            info.Clear();
            info.Add(this.Name);
            return info;
        }
    }
}
