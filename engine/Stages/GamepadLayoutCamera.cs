/*
 * Turns gamepad sticks and triggers into a free-flying camera. LoadContent builds the Camera once
 * from a start position and target, and binds the first gamepad of the stage registered as
 * "InputsStage". Each Update, while that pad is connected, integrates yaw, pitch and position and
 * aims the camera one unit ahead along the look direction. Rotation is kept in degrees in vRot and
 * position in vPos. Both survive UnloadContent and LoadContent, because the camera is only created
 * while it is null. Nothing is drawn, and Info reports the camera's current values.
 */
using System;
using System.Collections.Generic;
using ObneVio;
using ObneVio.Application;
using ObneVio.Graphics3D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObneVio.Inputs;

namespace ObneVio.Stages
{
    public class GamepadLayoutCamera : Stage
    {
        #region Variables

        private string name = "";
        private Gamepad gamepad;
        private Camera camera;
        private Vector3 startPosition;
        private Vector3 startTarget;
        /// <summary>
        /// vPos is the camera position and vRot holds pitch (X), yaw (Y) and roll (Z) in degrees;
        /// only pitch and yaw change in Update.
        /// </summary>
        private Vector3 vPos = Vector3.Zero;
        private Vector3 vRot = Vector3.Zero;
        private Matrix matRot = Matrix.Identity;
        /// <summary>
        /// Step sizes per Update call at full stick or trigger deflection: 0.5 world units of
        /// movement and 1.5 degrees of rotation. The frame time is not used, so speed depends on
        /// how often Update runs.
        /// </summary>
        private float mSpeed = 0.5f;
        private float rSpeed = 1.5f;
        /// <summary>
        /// Look and strafe directions, recomputed from matRot on each Update while the pad is
        /// connected.
        /// </summary>
        private Vector3 vDir = Vector3.Forward;
        private Vector3 vRight = Vector3.Right;
        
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
        public Camera Camera { get { return this.camera; } }
        public Gamepad Gamepad
        {
            get { return gamepad; }
            set { gamepad = value; }
        }
        #endregion

        public GamepadLayoutCamera(Application.Application _application, bool _enabled, string _cameraName) : base(_application)
        {
            this.enabled = _enabled;
            this.name = _cameraName;
            this.camera = null;
            // Default start: 5 units up and 10 units along +Z, looking at the origin.
            this.startPosition = new Vector3(0.0f, 5.0f, 10.0f);
            this.startTarget = Vector3.Zero;
        }
        
        public GamepadLayoutCamera(Application.Application _application, bool _enabled, string _cameraName, Vector3 _startPosition, Vector3 _startTarget) : base(_application)
        {
            this.enabled = _enabled;
            this.name = _cameraName;
            this.camera = null;
            this.startPosition = _startPosition;
            this.startTarget = _startTarget;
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
            // Releases the inherited info list; Info must not be called after Dispose, since it
            // would clear a null list.
            if (this.info != null)
            {
                info.Clear();
                info = null;
            }
        }
        /// <summary>
        /// Caricamento del contenuto dello stage
        /// </summary>
        public override void LoadContent() 
        {
            // Only the first LoadContent builds the camera; a later reload keeps the existing
            // camera and the pose reached so far.
            if (this.camera == null)
            {
                this.camera = new Camera(name, true, application.GraphicsDevice.Viewport);
                camera.Set(startPosition, startTarget);
                // Update turns Vector3.UnitZ, CameraRotation gives the angles that turn Vector3.Forward
                Vector3 rotation = camera.CameraRotation;
                vPos = startPosition;
                // The pitch sign is flipped and 180 degrees is added to the yaw. For example, yaw
                // 180 applied to UnitZ (0,0,1) gives (0,0,-1), which is Vector3.Forward, so the
                // first Update faces the same way the initial Set did.
                vRot = new Vector3(-rotation.X, rotation.Y + 180.0f, 0.0f);
                camera.Set(30.0f);
                camera.Set(0.1f,500.0f);
                // The cast and lookup need a stage named "InputsStage" that is an InputsStage;
                // this sets the pad that Update reads.
                gamepad = ((InputsStage)application.StagesManager.GetStage("InputsStage")).InputsManager.Gamepad_1;
                camera.ColorRGB = Color.Cyan;
            }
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
            if (this.camera != null)
            {
                // With no pad connected, the pose is frozen, but camera.Update still runs below.
                if (gamepad.IsConnected)
                {
                    // Pushing the right stick up raises pitch by up to 1.5 degrees per call. Pitch
                    // is clamped to [-80, 80] so the view never reaches straight up or down.
                    vRot.X += rSpeed * gamepad.ThumbSticksRight.Y;
                    if (vRot.X <= -80.0f) vRot.X = -80.0f;
                    if (vRot.X >= 80.0f) vRot.X = 80.0f;
                    // Pushing the right stick right decreases yaw, because the X value is negated.
                    vRot.Y += rSpeed * -gamepad.ThumbSticksRight.X;
                    matRot = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(vRot.Y), MathHelper.ToRadians(vRot.X), MathHelper.ToRadians(vRot.Z));
                    // The forward direction is UnitZ rotated by the yaw and pitch. The left
                    // stick's Y moves the camera along it by up to mSpeed per call.
                    vDir = Vector3.Transform(Vector3.UnitZ, matRot);
                    vPos += vDir * (mSpeed * gamepad.ThumbSticksLeft.Y);
                    // The strafe direction is UnitX rotated by the same matrix. For example, at
                    // yaw 180 it is (-1,0,0), so a full right push (X = 1) moves the camera by
                    // -0.5 × (-1,0,0) = (+0.5,0,0).
                    vRight = Vector3.Transform(Vector3.UnitX, matRot);
                    vPos += vRight * (mSpeed * -gamepad.ThumbSticksLeft.X);
                    // The right trigger raises the camera and the left trigger lowers it, along
                    // world Y only and regardless of where the camera is looking.
                    vPos.Y += (mSpeed * gamepad.TriggerRight);
                    vPos.Y += (mSpeed * -gamepad.TriggerLeft);
                    // The target is always one unit from the position along the rotated UnitZ, so
                    // only the direction of the target matters.
                    camera.Set(vPos, vPos + Vector3.Transform(Vector3.UnitZ, matRot));
                }
                camera.Update();
            }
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
        public override void Draw(float _time) { }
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
        /// Lists the name and the camera's position, rotation, target, field of view, aspect ratio
        /// and clip planes; the list stays empty until LoadContent has created the camera.
        /// </summary>
        public override List<string> Info()
        {
            info.Clear();
            if (this.camera != null)
            {
                info.Add(this.Name);
                info.Add("Position:   " + camera.CameraPosition.ToString());
                info.Add("Rotation:   " + camera.CameraRotation.ToString());
                info.Add("Target:     " + camera.CameraTarget.ToString());
                info.Add("Fov:        " + camera.Fov.ToString());
                info.Add("AspectRatio " + camera.AspectRatio.ToString());
                info.Add("NearPlane   " + camera.NearPlane.ToString());
                info.Add("FarPlane    " + camera.FarPlane.ToString());
            }
            return info;
        }
    }
}
