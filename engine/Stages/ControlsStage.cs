using System;
using System.Collections.Generic;
using ObneVio.Application;
using ObneVio.Stages;
using ObneVio.UserInterface;

namespace ObneVio.Stages
{
    /// <summary>
    /// Stage wrapper that drives a ControlsManager from the game loop. The manager reads its input
    /// from an InputsStage.
    /// </summary>
    public class ControlsStage : Stage
    {
        private string name = "";
        private ControlsManager controlsManager;

        #region Properties

        /// <summary>
        /// Nome dello stage
        /// </summary>
        public override String Name { get { return this.name; } }
        /// <summary>
        /// Abilita le funzionalità dello stage
        /// </summary>
        public override Boolean Enabled
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }
        public ControlsManager ControlsManager { get { return this.controlsManager; } }

        #endregion

        /// <summary>
        /// _inputsStage must name a stage already registered in the StagesManager, and that stage
        /// must be an InputsStage. The cast throws otherwise, so the inputs stage has to be created
        /// before this one.
        /// </summary>
        public ControlsStage(Application.Application _application, bool _enabled, string _name, string _inputsStage)
            : base(_application)
        {
            InputsStage inputsStage = (InputsStage)_application.StagesManager.GetStage(_inputsStage);
            this.controlsManager = new ControlsManager(inputsStage.InputsManager);
            this.name = _name;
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
            // The stage owns the ControlsManager and disposes it with itself.
            this.controlsManager.Dispose();
        }
        /// <summary>
        /// Caricamento del contenuto dello stage
        /// </summary>
        public override void LoadContent()
        {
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
            // Input handling is delegated entirely to the manager each update.
            this.controlsManager.Update(_time);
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
            // Drawing is delegated to the manager's DrawSubStage.
            this.controlsManager.DrawSubStage(_time);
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
        /// Reports only the stage name.
        /// </summary>
        public override List<String> Info() 
        {
            info.Clear();
            info.Add(this.Name);
            return info;
        }
    }
}
