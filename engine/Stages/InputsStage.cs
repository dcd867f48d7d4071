using Microsoft.Xna.Framework;
using System;
using ObneVio.Application;
using ObneVio;
using ObneVio.Inputs;
using System.Collections.Generic;

namespace ObneVio.Stages
{
    /// <summary>
    /// Stage that owns one InputsManager and forwards loading, unloading and per-frame updates to
    /// it. The draw, run and activation hooks do nothing.
    /// </summary>
    public class InputsStage : Stage
    {

        #region Variables

        private InputsManager inputsManager;

        #endregion

        #region Properties

        /// <summary>
        /// Nome dello stage
        /// </summary>
        public override String Name { get { return "InputsStage"; } }
        /// <summary>
        /// Abilita le funzionalità dello stage
        /// </summary>
        public override Boolean Enabled
        {
            get { return enabled; }
            set { this.enabled = value; }
        }
        public InputsManager InputsManager { get { return this.inputsManager; } }

        #endregion

        /// <summary>
        /// Costruttore dello stage
        /// </summary>
        /// <param name="_application">Riferimento all'applicazione</param>
        /// <param name="_enabled">Abilitazione dello stage</param>
        public InputsStage(Application.Application _application, bool _enabled)
            : base(_application)
        {
            // The manager is built here rather than in Initialize or LoadContent, so it already
            // exists when LoadContent runs. After Dispose it is null, and LoadContent,
            // UnloadContent, Update and Info would then dereference null.
            this.inputsManager = new InputsManager(_application);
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
            // The null check makes repeated Dispose calls harmless: the second call finds the
            // field cleared and does nothing.
            if (this.inputsManager != null)
            {
                inputsManager.Dispose();
                this.inputsManager = null;
            }
        }
        /// <summary>
        /// Caricamento del contenuto dello stage
        /// </summary>
        public override void LoadContent()
        {
            this.inputsManager.LoadContent();

            // The flags are set only after the manager has loaded, so if LoadContent throws they
            // keep their previous values.
            this.contentLoaded = true;
            this.contentLoadedPercentual = 100.0f;
        }
        /// <summary>
        /// Scarico del contenuto dello stage
        /// </summary>
        public override void UnloadContent()
        {
            this.inputsManager.UnloadContent();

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
            this.inputsManager.Update(_time);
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
        public override void OnDeactivated(Object _sender, EventArgs _args)
        {
        }
        public override void ShowMissingRequirementMessage(Exception _exception)
        {
        }
        public override List<String> Info()
        {
            // The same list instance is cleared and refilled on every call, so a list returned
            // earlier changes with the next call.
            info.Clear();
            info.Add(this.Name);
            // One line per connected gamepad in slots 1 to 4. With none connected, the list holds
            // only the stage name.
            if (inputsManager.Gamepad_1.IsConnected) info.Add("Gamepad 1 Connected");
            if (inputsManager.Gamepad_2.IsConnected) info.Add("Gamepad 2 Connected");
            if (inputsManager.Gamepad_3.IsConnected) info.Add("Gamepad 3 Connected");
            if (inputsManager.Gamepad_4.IsConnected) info.Add("Gamepad 4 Connected");
            return info;
        }
    }
}
