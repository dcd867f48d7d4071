/*
 * Keeps registered stages in two collections at once. A dictionary keyed by Name handles lookup
 * and rejects duplicates, and a list keeps insertion order. Every forwarding method walks the list
 * by index in that order. Update, BeginDraw, Draw and EndDraw skip stages whose Enabled is false.
 * Initialize, content loading, run, activation and Dispose calls reach every stage.
 */
using System;
using System.Collections.Generic;
using ObneVio.Stages;

namespace ObneVio.Application
{
    /// <summary>
    /// Holds the stages of an Application in the order they were added and forwards the game's calls to them.
    /// </summary>
    public class StagesManager
    {
        #region Variables

        private Dictionary<string, Stage> stages;
        private List<Stage> stagesList;

        #endregion

        public StagesManager()
        {
            // Both start with room for 10 stages and grow past that.
            this.stages = new Dictionary<string, Stage>(10);
            this.stagesList = new List<Stage>(10);
        }

        /// <summary>
        /// Adds a stage; its name must be unique.
        /// </summary>
        /// <param name="_stage">Can't be null.</param>
        public void AddStage(Stage _stage)
        {
            if (_stage == null)
            {
                throw new ArgumentNullException("_stage = NULL");
            }
            // Both checks run before either collection is touched, so a null stage or a repeated
            // name leaves the dictionary and the list in step. The list is what preserves
            // insertion order.
            if (this.stages.ContainsKey(_stage.Name))
            {
                throw new SystemException("This stage " + _stage.Name + " is already loaded.");
            }
            this.stages.Add(_stage.Name, _stage);
            this.stagesList.Add(_stage);
        }

        /// <summary>
        /// Gets a stage by the name it was given.
        /// </summary>
        public Stage GetStage(string _name)
        {
            // A name that was never added, or was removed by Dispose, raises SystemException
            // instead of returning null.
            if (!this.stages.ContainsKey(_name))
            {
                throw new SystemException("This stage " + _name + " it is not loaded.");
            }
            return this.stages[_name];
        }

        public void Initialize()
        {
            for (int i = 0; i < stagesList.Count; i++) stagesList[i].Initialize();
        }

        public void Dispose()
        {
            // Each stage is disposed in insertion order and then both collections are emptied.
            // After that every loop does nothing and GetStage throws for any name.
            for (int i = 0; i < stagesList.Count; i++) stagesList[i].Dispose();
            stagesList.Clear();
            stages.Clear();
        }

        public void LoadContent()
        {
            for (int i = 0; i < stagesList.Count; i++) stagesList[i].LoadContent();
        }

        public void UnloadContent()
        {
            for (int i = 0; i < stagesList.Count; i++) stagesList[i].UnloadContent();
        }

        public void BeginRun()
        {
            for (int i = 0; i < stagesList.Count; i++) stagesList[i].BeginRun();
        }

        public void EndRun()
        {
            for (int i = 0; i < stagesList.Count; i++) stagesList[i].EndRun();
        }

        public void Update(float _time)
        {
            // Count is read on each pass, so a stage added during the loop is reached in the same
            // frame.
            for (int i = 0; i < stagesList.Count; i++)
            {
                // Enabled is read at the moment of each call, so a stage that disables a later
                // stage during Update stops that stage in the same frame.
                if (stagesList[i].Enabled) stagesList[i].Update(_time);
            }
        }

        public void BeginDraw()
        {
            for (int i = 0; i < stagesList.Count; i++)
            {
                if (stagesList[i].Enabled) stagesList[i].BeginDraw();
            }
        }

        public void Draw(float _time)
        {
            for (int i = 0; i < stagesList.Count; i++)
            {
                if (stagesList[i].Enabled) stagesList[i].Draw(_time);
            }
        }

        public void EndDraw()
        {
            for (int i = 0; i < stagesList.Count; i++)
            {
                // Enabled is checked again here, so a stage disabled between BeginDraw and EndDraw
                // gets the first call without the second.
                if (stagesList[i].Enabled) stagesList[i].EndDraw();
            }
        }

        public void OnActivated(object _sender, EventArgs _args)
        {
            // Activation and deactivation reach disabled stages too.
            for (int i = 0; i < stagesList.Count; i++) stagesList[i].OnActivated(_sender, _args);
        }

        public void OnDeactivated(object _sender, EventArgs _args)
        {
            for (int i = 0; i < stagesList.Count; i++) stagesList[i].OnDeactivated(_sender, _args);
        }
    }
}
