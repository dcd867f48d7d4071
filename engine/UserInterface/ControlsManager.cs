using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using ObneVio.Inputs;

namespace ObneVio.UserInterface
{
    /// <summary>
    /// This is the class that handles all of the controllers.
    /// </summary>
    public sealed class ControlsManager
    {
        /// <summary>
        /// This is the dictionary that contains all of the loaded controls.
        /// </summary>
        private Dictionary<string, Control> controls;
        /// <summary>
        /// This is the list that contains all of the loaded controls.
        /// </summary>
        private List<Control> controlList;
        /// <summary>
        /// This is the reference to the inputManager.
        /// </summary>
        internal InputsManager inputsManager;

        /// <summary>
        /// This is just a delay to allow users to scroll through controls unlimitedly.
        /// </summary>
        private float delay;

        public ControlsManager(InputsManager _inputsManager)
        {
            // Update reads the gamepads through this reference on every frame, so it is required
            // here.
            if (_inputsManager == null)
            {
                throw new ArgumentNullException("_inputsManager = NULL on ControlsManager() constructor");
            }

            inputsManager = _inputsManager;
            controls = new Dictionary<string, Control>();
            controlList = new List<Control>();
        }
        /// <summary>
        /// This method is used internally to free memory in C# language.
        /// </summary>
        public void Dispose()
        {
            // After Dispose, the collections and the input manager are null, so Update,
            // DrawSubStage and AddControl will throw. The null checks make a second Dispose call
            // harmless.
            if (controlList != null)
            {
                for (int i = 0; i < controlList.Count; i++)
                {
                    controlList[i].Dispose();
                }
                controlList.Clear();
                controlList = null;
            }

            if (controls != null)
            {
                controls.Clear();
                controls = null;
            }
            inputsManager = null;
        }
        /// <summary>
        /// This method is used internaly to update all of the loaded controls.
        /// </summary>
        /// <param name="_timeStep"></param>
        public void Update(float _timeStep)
        {
            // The controls receive this accumulated delay, not the frame time step. It wraps to 0
            // once it reaches 0.2. Example: with steps of 0.05, the values passed are 0.05, 0.10,
            // 0.15, then 0.
            delay += _timeStep;
            if (delay >= 0.2f)
            {
                delay = 0.0f;
            }
            // Controls run in the order they were added. For each control, connected gamepads are
            // tried from 1 to 4. The first true result ends the pass, so later gamepads and
            // controls are skipped this frame.
            for (int i = 0; i < controlList.Count; i++)
            {
                if (inputsManager.Gamepad_1.IsConnected)
                {
                    if (controlList[i].Update(inputsManager.Gamepad_1, delay))
                    {
                        // Records the gamepad whose input made a control report true.
                        lastUsedGamepad = inputsManager.Gamepad_1;
                        return;
                    }
                }
                if (inputsManager.Gamepad_2.IsConnected)
                {
                    if (controlList[i].Update(inputsManager.Gamepad_2, delay))
                    {
                        lastUsedGamepad = inputsManager.Gamepad_2;
                        return;
                    }
                }
                if (inputsManager.Gamepad_3.IsConnected)
                {
                    if (controlList[i].Update(inputsManager.Gamepad_3, delay))
                    {
                        lastUsedGamepad = inputsManager.Gamepad_3;
                        return;
                    }
                }
                if (inputsManager.Gamepad_4.IsConnected)
                {
                    if (controlList[i].Update(inputsManager.Gamepad_4, delay))
                    {
                        lastUsedGamepad = inputsManager.Gamepad_4;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Returns null until some control has reported true in Update.
        /// </summary>
        public Gamepad GetLastUsedGamepad()
        {
            return lastUsedGamepad;
        }
        /// <summary>
        /// This method is used internally to draw all of the loaded controls.
        /// </summary>
        /// <param name="_timeStep"></param>
        public void DrawSubStage(float _timeStep)
        {
            for (int i = 0; i < controlList.Count; i++)
            {
                controlList[i].Draw(_timeStep);
            }
        }
        /// <summary>
        /// This method is used internally to add a control.
        /// </summary>
        /// <param name="_control">This is the control we want to load.</param>
        internal void AddControl(Control _control)
        {
            if (_control == null)
            {
                throw new ArgumentNullException("_control = NULL");
            }
            // Names are unique keys. A duplicate throws and is added to neither collection.
            if (controls.ContainsKey(_control.Name))
            {
                throw new SystemException("This control " + _control.Name + " is already loaded.");
            }
            else
            {
                // Both collections must change together: the dictionary serves lookup by name, and
                // the list gives update and draw order.
                controls.Add(_control.Name, _control);
                controlList.Add(_control);
            }
        }
        /// <summary>
        /// This method is used internally to free memory.
        /// </summary>
        public void RemoveControl(Control _control)
        {
            if (_control == null)
            {
                throw new ArgumentNullException("_control = NULL");
            }
            // A control whose name is not loaded is ignored without error. A removed control is
            // disposed, so the caller must not reuse it.
            if (controls.ContainsKey(_control.Name))
            {
                controls.Remove(_control.Name);
                controlList.Remove(_control);
                _control.Dispose();
                _control = null;
            }
        }
        /// <summary>
        /// This method allows to get a loaded control by the name it was given.
        /// </summary>
        /// <param name="_name">This is the name of the control.</param>
        /// <returns></returns>
        public Control GetControl(string _name)
        {
            // Throws for an unknown name; use IsControlLoaded to check first.
            if (!controls.ContainsKey(_name))
            {
                throw new SystemException("This control " + _name + "it is not loaded.");
            }
            return controls[_name];
        }
        /// <summary>
        /// This method allows to know if a control is loaded.
        /// </summary>
        /// <param name="_name">This is the control's name to know if it is loaded.</param>
        /// <returns></returns>
        public bool IsControlLoaded(string _name)
        {
            if (!controls.ContainsKey(_name))
            {
                return false;
            }

            return true;
        }

        private Gamepad lastUsedGamepad;
    }
}
