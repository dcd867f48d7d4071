using System;
using System.Collections.Generic;

namespace ObneVio.Stages
{
    /// <summary>
    /// Base of every stage. The Application's StagesManager forwards the game's calls to it.
    /// </summary>
    public abstract class Stage : iInfoData
    {
        #region Variables

        protected Application.Application application;
        protected bool enabled;
        protected bool contentLoaded;
        protected float contentLoadedPercentual;
        /// <summary>
        /// Subclasses clear and refill this one list in Info, so every caller gets the same
        /// instance, overwritten by the next call.
        /// </summary>
        protected List<string> info;

        #endregion

        #region Properties

        /// <summary>
        /// Name of the stage, unique within the StagesManager.
        /// </summary>
        public abstract string Name { get; }
        /// <summary>
        /// Only enabled stages are updated and drawn.
        /// </summary>
        public abstract bool Enabled { get; set; }

        #endregion

        /// <summary>
        /// Stage constructor.
        /// </summary>
        /// <param name="_application">Application that owns the stage.</param>
        public Stage(Application.Application _application)
        {
            this.application = _application;
            // The 5 is only a starting capacity; the list grows as needed.
            this.info = new List<string>(5);
        }

        public abstract void Initialize();
        /// <summary>
        /// Stage does not implement IDisposable, so a using block cannot release it; Dispose must
        /// be called directly.
        /// </summary>
        public abstract void Dispose();
        public abstract void LoadContent();
        public abstract void UnloadContent();
        public abstract void BeginRun();
        public abstract void Update(float _time);
        public abstract void EndRun();
        public abstract void BeginDraw();
        public abstract void Draw(float _time);
        public abstract void EndDraw();
        public abstract void OnActivated(object _sender, EventArgs _args);
        public abstract void OnDeactivated(object _sender, EventArgs _args);
        public abstract void ShowMissingRequirementMessage(Exception _exception);
        public abstract List<string> Info();
    }
}
