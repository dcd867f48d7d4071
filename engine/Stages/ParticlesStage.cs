/*
 * A stage that owns a list of particle systems. Update and Draw pass the elapsed time to each
 * system in the order the systems were added. LoadContent and UnloadContent only set the loaded
 * flags. Info reports each system's free particle count. The stage name comes from the
 * constructor, so several of these stages can be registered in one StagesManager under different
 * names.
 */
using System;
using System.Collections.Generic;
using ObneVio.Graphics2D;

namespace ObneVio.Stages
{
    /// <summary>
    /// Updates and draws the particle systems added to it.
    /// </summary>
    public class ParticlesStage : Stage
    {
        #region Fields

        /// <summary>
        /// The constructor replaces this value. The value becomes the StagesManager key, so two
        /// ParticlesStages need different names.
        /// </summary>
        private string name = "ParticlesStage";
        private List<ParticleSystem> particleSystems;

        #endregion

        #region Properties

        public override string Name { get { return name; } }
        public override bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        #endregion

        public ParticlesStage(Application.Application _application, bool _enabled, string _name) : base(_application)
        {
            name = _name;
            enabled = _enabled;
            // Starts with room for 5 systems and grows past that.
            particleSystems = new List<ParticleSystem>(5);
        }

        public void AddParticleSystem(ParticleSystem _particleSystem)
        {
            if (_particleSystem == null)
            {
                throw new ArgumentNullException("_particleSystem = null");
            }
            // The same system can be added twice, and it is then updated and drawn twice per
            // frame.
            particleSystems.Add(_particleSystem);
        }

        public override void Initialize() { }
        public override void Dispose()
        {
            if (particleSystems != null)
            {
                for (int i = 0; i < particleSystems.Count; i++) particleSystems[i].Dispose();
                particleSystems.Clear();
                // Setting the list to null makes a second Dispose do nothing. Update, Draw or Info
                // called after Dispose throw NullReferenceException.
                particleSystems = null;
            }
        }
        public override void LoadContent()
        {
            // No content is loaded here; the flags only report loading as done, 100, or undone, 0.
            contentLoaded = true;
            contentLoadedPercentual = 100.0f;
        }
        public override void UnloadContent()
        {
            contentLoaded = false;
            contentLoadedPercentual = 0.0f;
        }
        public override void BeginRun() { }
        public override void Update(float _time)
        {
            for (int i = 0; i < particleSystems.Count; i++) particleSystems[i].Update(_time);
        }
        public override void EndRun() { }
        public override void BeginDraw() { }
        public override void Draw(float _time)
        {
            for (int i = 0; i < particleSystems.Count; i++) particleSystems[i].Draw(_time);
        }
        public override void EndDraw() { }
        public override void OnActivated(object _sender, EventArgs _args) { }
        public override void OnDeactivated(object _sender, EventArgs _args) { }
        public override void ShowMissingRequirementMessage(Exception _exception) { }
        public override List<string> Info()
        {
            info.Clear();
            info.Add(Name);
            for (int i = 0; i < particleSystems.Count; i++)
            {
                // Adds one line per system: its Name, the text " Free Particles " and its
                // FreeParticleCount.
                info.Add(particleSystems[i].Name + " Free Particles " + particleSystems[i].FreeParticleCount);
            }
            return info;
        }
    }
}
