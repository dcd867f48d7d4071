using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using ObneVio;
using ObneVio.Application;
using ObneVio.Graphics2D;
namespace ObneVio.Stages
{
    /// <summary>
    /// Overlay stage that draws, as text, the lines returned by Info() of every registered
    /// iInfoData source.
    /// </summary>
    public class InfoStage : Stage
    {
        #region Private Variables

        private List<iInfoData> infoList;
        private SpriteBatch spriteBatch;
        private List<string> stringList;
        private SpriteFont font;
        private ResourceContentManager resourceContentManager;

        #endregion

        #region Properties

        /// <summary>
        /// Nome dello stage
        /// </summary>
        public override String Name { get { return "InfoStage"; } }
        /// <summary>
        /// Abilita le funzionalità dello stage
        /// </summary>
        public override Boolean Enabled
        {
            get { return enabled; }
            set { this.enabled = value; }
        }
        public Vector2 Position
        {
            get { return this.position; }
            set { this.position = value; }
        }
        public Color Color
        {
            get { return this.color; }
            set { this.color = value; }
        }
        #endregion

        /// <summary>
        /// Top-left corner of the first drawn line, in pixels.
        /// </summary>
        private Vector2 position = new Vector2(10, 10);
        private Color color = Color.Yellow;

        /// <summary>
        /// Costruttore dello stage
        /// </summary>
        /// <param name="_application">Riferimento all'applicazione</param>
        /// <param name="_enabled">Abilitazione dello stage</param>
        public InfoStage(Application.Application _application, bool _enabled) : base(_application)
        {
            this.enabled = _enabled;
            // Five is only the starting capacity; any number of sources can be added.
            this.infoList = new List<iInfoData>(5);
        }
        /// <summary>
        /// Inizzializzazione dello stage
        /// </summary>
        public override void Initialize() { }
        /// <summary>
        /// Deallocazione dello stage
        /// </summary>
        public override void Dispose()
        {
            // Only the source list is released here. The SpriteBatch and content manager are
            // released by UnloadContent.
            if (infoList != null)
            {
                infoList.Clear();
                infoList = null;
            }
        }
        /// <summary>
        /// Caricamento del contenuto dello stage
        /// </summary>
        public override void LoadContent()
        {
            // The font is read from this assembly's embedded resources, so it needs no content
            // directory on disk.
            resourceContentManager = new ResourceContentManager(this.application.Services, Resource.ResourceManager);
            font = resourceContentManager.Load<SpriteFont>("Info_Font_XBox");
            spriteBatch = new SpriteBatch(this.application.GraphicsDevice);
            this.contentLoaded = true;
            this.contentLoadedPercentual = 100.0f;
        }
        /// <summary>
        /// Scarico del contenuto dello stage
        /// </summary>
        public override void UnloadContent()
        {
            // Disposing the ResourceContentManager also unloads the font it loaded, so the font is
            // only set to null.
            if (this.spriteBatch != null) this.spriteBatch.Dispose();
            if (this.resourceContentManager != null) this.resourceContentManager.Dispose();
            this.spriteBatch = null;
            this.resourceContentManager = null;
            this.font = null;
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
        public override void Update(float _time) { }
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
            // Requires LoadContent first, because spriteBatch and font are null until then. Lines
            // are 20 pixels apart, with an extra 20-pixel gap between sources. For example,
            // starting at Y=10, sources with 3 and 2 lines draw at 10, 30, 50, then 90, 110.
            Vector2 linePosition = position;
            for (int a = 0; a < infoList.Count; a++)
            {
                // This is the source's own list, not a copy, and the source refills it on each
                // Info() call.
                stringList = infoList[a].Info();
                // Each source gets its own Begin/End pair.
                spriteBatch.Begin();
                for (int b = 0; b < stringList.Count; b++)
                {
                    spriteBatch.DrawString(font, stringList[b], linePosition, color);
                    linePosition.Y += 20;
                }
                linePosition.Y += 20;
                spriteBatch.End();
            }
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
        /// Duplicates are kept, so a source added twice is drawn twice. A null source must not be
        /// added, because Draw calls Info() on every entry.
        /// </summary>
        public void AddToList(iInfoData _info)
        {
            infoList.Add(_info);
        }
        public void RemoveFromList(iInfoData _info)
        {
            // Removes only the first occurrence of the source.
            infoList.Remove(_info);
        }
        public void ClearList()
        {
            infoList.Clear();
        }
        public override List<string> Info()
        {
            info.Clear();
            info.Add(this.Name);
            return info;
        }
    }
}
