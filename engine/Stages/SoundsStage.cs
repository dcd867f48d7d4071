using System;
using System.Collections.Generic;
using ObneVio.Application;
using ObneVio.Sounds;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace ObneVio.Stages
{
    public class SoundsStage : Stage
    {
        #region Variables

        /// <summary>
        /// This default is always replaced by the constructor's _name.
        /// </summary>
        private string name = "SoundsStage";
        private SoundsManager soundsManager;
        private ContentManager contentManager;

        #endregion

        #region Properties

        /// <summary>
        /// Nome dello stage
        /// </summary>
        public override String Name { get { return name; } }
        /// <summary>
        /// Abilita le funzionalità dello stage
        /// </summary>
        public override Boolean Enabled
        {
            get { return enabled; }
            set { this.enabled = value; }
        }
        /// <summary>
        /// SoundsManager dello stage
        /// </summary>
        public SoundsManager SoundsManager { get { return soundsManager; } }

        #endregion

        /// <summary>
        /// Costruttore dello stage
        /// </summary>
        /// <param name="_application">Riferimento all'applicazione</param>
        /// <param name="_enabled">Abilitazione dello stage</param>
        /// <param name="_name">Nome dello stage</param>
        /// <param name="_contentRootDirectory">Directory dei contenuti</param>
        public SoundsStage(Application.Application _application, bool _enabled, String _name, String _contentRootDirectory)
            : base(_application)
        {
            this.name = _name;
            // The stage owns this ContentManager, rooted at _contentRootDirectory, and hands it to
            // the SoundsManager, which loads from it.
            this.contentManager = new ContentManager(_application.Services, _contentRootDirectory);
            this.soundsManager = new SoundsManager(this.contentManager);
            this.enabled = _enabled;
        }
        /// <summary>
        /// Inizzializzazione dello stage
        /// </summary>
        public override void Initialize()
        {
        }
        /// <summary>
        /// Deallocazione dello stage
        /// </summary>
        public override void Dispose()
        {
            // Keep this order. The SoundsManager is released before the ContentManager it was
            // built on.
            if (this.soundsManager != null)
            {
                this.soundsManager.Dispose();
                this.soundsManager = null;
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
            // The null check makes calls after Dispose do nothing. The stage is still marked as
            // fully loaded even then.
            if (this.soundsManager != null)
            {
                this.soundsManager.LoadContent();
            }
            this.contentLoaded = true;
            this.contentLoadedPercentual = 100.0f;
        }
        /// <summary>
        /// Scarico del contenuto dello stage
        /// </summary>
        public override void UnloadContent()
        {
            // Only the SoundsManager content is unloaded. The ContentManager is kept until
            // Dispose, so LoadContent can run again afterwards.
            if (this.soundsManager != null)
            {
                this.soundsManager.UnloadContent();
            }
            
            this.contentLoaded = false;
            this.contentLoadedPercentual = 0.0f;
        }
        /// <summary>
        /// Gestione del Begin dello stage
        /// </summary>
        public override void BeginRun()
        {
        }
        /// <summary>
        /// Gestione Update dello stage
        /// </summary>
        /// <param name="_time">GameTime</param>
        public override void Update(float _time)
        {
            // Sounds are advanced here rather than in Draw. The null check skips the call after
            // Dispose.
            if (this.soundsManager != null)
            {
                this.soundsManager.Update(_time);
            }
        }
        /// <summary>
        /// Gestione del End dello stage
        /// </summary>
        public override void EndRun()
        {
        }
        /// <summary>
        /// Gestisce il begin della chiamata di Draw dello stage
        /// </summary>
        public override void BeginDraw()
        {
        }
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
        public override void EndDraw()
        {
        }
        /// <summary>
        /// Gestisce un evento ricevuto dalla chiamata di Activated
        /// </summary>
        /// <param name="_sender">Mittente</param>
        /// <param name="_args">Parametri</param>
        public override void OnActivated(object _sender, EventArgs _args)
        {
        }
        /// <summary>
        /// Gestisce un evento ricevuto dalla chiamata di Deactivated
        /// </summary>
        /// <param name="_sender">Mittente</param>
        /// <param name="_args">Parametri</param>
        public override void OnDeactivated(object _sender, EventArgs _args)
        {
        }
        public override void ShowMissingRequirementMessage(Exception _exception)
        {
        }
        /// <summary>
        /// This goes through the SoundsManager property with no null check, so it must not be
        /// called after Dispose. It yields the name, a count line, then one line per effect; three
        /// effects give five lines.
        /// </summary>
        public override List<String> Info()
        {
            info.Clear();
            info.Add(this.Name);
            info.Add("Sounds Effects Loaded = " + this.SoundsManager.Count.ToString());
            for (int a = 0; a < this.SoundsManager.Count; a++)
            {
                info.Add(soundsManager.GetSoundEffect(a).Name);
            }
            return info;
        }
    }
}
