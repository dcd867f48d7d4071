/*
 * Wraps one XNA avatar as an engine stage: it owns an AvatarDescription and an AvatarRenderer,
 * keeps a full list of per-bone matrices plus a facial expression, and draws them each frame with
 * the view and projection copied from an assigned Camera. Each SetAvatar overload disposes the
 * current renderer and resets every bone to identity. It then loads a random avatar, a random
 * avatar of a given body type, or a gamer's avatar. The gamer's avatar is fetched asynchronously,
 * so its callback, Update and Draw all take avatarLock around the renderer. The SetPosition
 * overloads copy pose matrices in, either all of them or only the left-arm bones.
 */
using Microsoft.Xna.Framework;
using ObneVio.Application;
using ObneVio.Graphics3D;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;

namespace ObneVio.Stages
{
    // Avatar Bone Index
    //== LEFT ARM
    // 20 -> Left_Shoulder
    // 25 -> Left_Elbow
    // 33 -> Left_Hand
    public class AvatarStage : Stage
    {
        #region Private Variables

        /// <summary>
        /// Default name, replaced by the constructor argument, so the Name property returns
        /// whatever the creator passed.
        /// </summary>
        private string name = "AvatarStage";
        private AvatarDescription avatarDescription;
        private AvatarRenderer avatarRenderer;
        private AvatarExpression avatarExpression = new AvatarExpression();
        private Camera camera;
        private Gamer gamer;
        /// <summary>
        /// Static, so every AvatarStage shares one list of left-arm bone indices; it stays null
        /// until some instance's Initialize runs, and each Initialize call replaces it with a fresh
        /// list.
        /// </summary>
        private static List<int> leftArmTransforms;
        /// <summary>
        /// Holds exactly AvatarRenderer.BoneCount matrices, filled in the constructor; the
        /// SetAvatar and SetPosition loops index into it and rely on that count.
        /// </summary>
        private List<Matrix> boneTransforms = new List<Matrix>(AvatarRenderer.BoneCount);
        // a gamer's avatar arrives on another thread
        private readonly object avatarLock = new object();

        #endregion

        #region Properties

        public Gamer Gamer { get { return this.gamer; } }
        public override string Name { get { return name; } }
        public override bool Enabled
        {
            get { return enabled; }
            set { this.enabled = value; }
        }
        public Camera Camera
        {
            get { return this.camera; }
            set { this.camera = value; }
        }
        /// <summary>
        /// The World, light and State properties go straight to the renderer, so they throw while
        /// no avatar is loaded or while a gamer's avatar is still arriving.
        /// </summary>
        public Matrix World
        {
            get { return this.avatarRenderer.World; }
            set { this.avatarRenderer.World = value; }
        }
        public Vector3 AmbientLightColor
        {
            get { return this.avatarRenderer.AmbientLightColor; }
            set { this.avatarRenderer.AmbientLightColor = value; }
        }
        public Vector3 LightColor
        {
            get { return this.avatarRenderer.LightColor; }
            set { this.avatarRenderer.LightColor = value; }
        }
        public Vector3 LightDirection
        {
            get { return this.avatarRenderer.LightDirection; }
            set { this.avatarRenderer.LightDirection = value; }
        }
        public AvatarRendererState State
        {
            get { return this.avatarRenderer.State; }
        }
        /// <summary>
        /// Returns the live list that Draw passes to the renderer, so changes a caller makes to it
        /// show on the next frame.
        /// </summary>
        public List<Matrix> BoneTransforms { get { return boneTransforms; } }
        /// <summary>
        /// BodyType and Height read the description, which is null until an avatar is loaded and
        /// again after UnloadContent or at the start of any SetAvatar call.
        /// </summary>
        public AvatarBodyType BodyType
        {
            get { return this.avatarDescription.BodyType; }
        }
        public float Height
        {
            get { return this.avatarDescription.Height; }
        }
        public AvatarExpression AvatarExpression
        {
            get { return this.avatarExpression; }
            set { this.avatarExpression = value; }
        }
        /// <summary>
        /// The eye, eyebrow and mouth properties read and write the matching part of the expression
        /// field that Draw uses.
        /// </summary>
        public AvatarEye LeftEye
        {
            get { return this.avatarExpression.LeftEye; }
            set { this.avatarExpression.LeftEye = value; }
        }
        public AvatarEyebrow LeftEyebrow
        {
            get { return this.avatarExpression.LeftEyebrow; }
            set { this.avatarExpression.LeftEyebrow = value; }
        }
        public AvatarMouth Mouth
        {
            get { return this.avatarExpression.Mouth; }
            set { this.avatarExpression.Mouth = value; }
        }
        public AvatarEye RightEye
        {
            get { return this.avatarExpression.RightEye; }
            set { this.avatarExpression.RightEye = value; }
        }
        public AvatarEyebrow RightEyebrow
        {
            get { return this.avatarExpression.RightEyebrow; }
            set { this.avatarExpression.RightEyebrow = value; }
        }

        #endregion

        /// <summary>
        /// The capacity alone creates no elements, so the loop adds one identity matrix per bone;
        /// without it, boneTransforms[a] in SetAvatar and SetPosition would be out of range.
        /// </summary>
        public AvatarStage(Application.Application _application, bool _enabled, string _name) : base(_application)
        {
            this.enabled = _enabled;
            this.name = _name;
            for (int a = 0; a < AvatarRenderer.BoneCount; a++)
            {
                boneTransforms.Add(Matrix.Identity);
            }
        }
        /// <summary>
        /// Inizzializzazione dello stage
        /// </summary>
        public override void Initialize()
        {
            // Fills the shared index list used by the left-arm SetPosition overloads; those
            // overloads need Initialize to have run first.
            leftArmTransforms = new List<int>();
            leftArmTransforms.Add(20);
            leftArmTransforms.Add(25);
            leftArmTransforms.Add(33);
        }
        /// <summary>
        /// Deallocazione dello stage
        /// </summary>
        public override void Dispose()
        {
            if (avatarRenderer != null)
            {
                avatarRenderer.Dispose();
                avatarRenderer = null;
            }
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
            // Drops both the description and the renderer, so Draw does nothing and World,
            // BodyType and Height cannot be used until a SetAvatar overload is called again.
            this.avatarDescription = null;
            if (this.avatarRenderer != null) this.avatarRenderer.Dispose();
            this.avatarRenderer = null;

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
            // Runs under the lock because LoadGamerAvatar can replace the renderer on another
            // thread. The view and projection are copied only while both a renderer and a camera
            // exist.
            lock (avatarLock)
            {
                if (this.avatarRenderer != null && this.camera != null)
                {
                    this.avatarRenderer.View = camera.View;
                    this.avatarRenderer.Projection = camera.Projection;
                }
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
        public override void Draw(float _time)
        {
            // Under the lock, so the renderer cannot be replaced during the draw; while it is null
            // (none set yet, or a gamer's avatar still loading) nothing is drawn.
            lock (avatarLock)
            {
                if (this.avatarRenderer != null)
                {
                    avatarRenderer.Draw(boneTransforms, avatarExpression); 
                }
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
        /// Resets the bones before loading because a new avatar would otherwise inherit the
        /// previous pose.
        /// </summary>
        public void SetAvatar()
        {
            this.avatarDescription = null;
            if (avatarRenderer != null)
            {
                avatarRenderer.Dispose();
                avatarRenderer = null;
            }
            for (int a = 0; a < AvatarRenderer.BoneCount; a++)
            {
                boneTransforms[a] = Matrix.Identity;
            }
            LoadRandomAvatar();
        }
        public void SetAvatar(AvatarBodyType _bodyType)
        {
            this.avatarDescription = null;
            if (avatarRenderer != null)
            {
                avatarRenderer.Dispose();
                avatarRenderer = null;
            }
            for (int a = 0; a < AvatarRenderer.BoneCount; a++)
            {
                boneTransforms[a] = Matrix.Identity;
            }
            LoadRandomAvatar(_bodyType);
        }
        /// <summary>
        /// Stores the gamer first so that Info shows their display name. The renderer stays null
        /// until the callback runs, so Draw skips the avatar in the meantime.
        /// </summary>
        public void SetAvatar(Gamer _gamer)
        {
            this.gamer = _gamer;
            this.avatarDescription = null;
            if (avatarRenderer != null)
            {
                avatarRenderer.Dispose();
                avatarRenderer = null;
            }
            for (int a = 0; a < AvatarRenderer.BoneCount; a++)
            {
                boneTransforms[a] = Matrix.Identity;
            }
            // Starts the asynchronous fetch; LoadGamerAvatar is the completion callback, and no
            // state object is passed.
            AvatarDescription.BeginGetFromGamer(_gamer, LoadGamerAvatar, null);
        }
        /// <summary>
        /// Completion callback for the gamer fetch. It finishes the request, disposes any renderer
        /// that exists by then, and builds a renderer from the returned description. If the
        /// description is not valid, it falls back to a random avatar.
        /// </summary>
        private void LoadGamerAvatar(IAsyncResult result)
        {
            lock (avatarLock)
            {
                avatarDescription = AvatarDescription.EndGetFromGamer(result);
                if (avatarRenderer != null) avatarRenderer.Dispose();
                if (avatarDescription.IsValid) avatarRenderer = new AvatarRenderer(avatarDescription);
                else LoadRandomAvatar();
            }
        }

        /// <summary>
        /// Replaces the description and creates a renderer from it. Each caller disposes or
        /// discards the previous renderer before calling this.
        /// </summary>
        private void LoadRandomAvatar()
        {
            avatarDescription = AvatarDescription.CreateRandom();
            avatarRenderer = new AvatarRenderer(avatarDescription);
        }
        private void LoadRandomAvatar(AvatarBodyType _bodyType)
        {
            avatarDescription = AvatarDescription.CreateRandom(_bodyType);
            avatarRenderer = new AvatarRenderer(avatarDescription);
        }

        /// <summary>
        /// Copies every bone, so _positionTransforms needs at least BoneCount entries; a shorter
        /// collection makes the indexer throw partway through and leaves a partly updated pose.
        /// </summary>
        public void SetPosition(ReadOnlyCollection<Matrix> _positionTransforms)
        {
            for (int a = 0; a < boneTransforms.Count; a++)
            {
                boneTransforms[a] = _positionTransforms[a];
            }
        }
        /// <summary>
        /// For AvatarParts.LeftArm, copies only the bones whose indices are in leftArmTransforms
        /// and leaves every other bone unchanged. For example, index 25 copies
        /// _positionTransforms[25] into boneTransforms[25]. Any other part value changes nothing.
        /// </summary>
        public void SetPosition(ReadOnlyCollection<Matrix> _positionTransforms, AvatarParts _part)
        {
            if (_part == AvatarParts.LeftArm)
            {
                for (int a = 0; a < leftArmTransforms.Count; a++)
                {
                    boneTransforms[leftArmTransforms[a]] = _positionTransforms[leftArmTransforms[a]];
                }
            }
        }
        /// <summary>
        /// Same left-arm copy, but the expression is replaced as well, and only when the part is
        /// LeftArm.
        /// </summary>
        public void SetPosition(ReadOnlyCollection<Matrix> _positionTransforms, AvatarParts _part, AvatarExpression _avatarExpression)
        {
            if (_part == AvatarParts.LeftArm)
            {
                for (int a = 0; a < leftArmTransforms.Count; a++)
                {
                    boneTransforms[leftArmTransforms[a]] = _positionTransforms[leftArmTransforms[a]];
                }
                avatarExpression = _avatarExpression;
            }
        }
        /// <summary>
        /// Replaces the full pose and the expression together; the length rule of the
        /// single-argument overload applies here as well.
        /// </summary>
        public void SetPosition(ReadOnlyCollection<Matrix> _positionTransforms, AvatarExpression _avatarExpression) 
        {
            for (int a = 0; a < boneTransforms.Count; a++)
            {
                boneTransforms[a] = _positionTransforms[a];
            }
            avatarExpression = _avatarExpression;
        }
        /// <summary>
        /// Changes only the expression and keeps the current bones.
        /// </summary>
        public void SetPosition(AvatarExpression _avatarExpression)
        {
            avatarExpression = _avatarExpression;
        }

        /// <summary>
        /// Reuses the inherited info list, clearing it first. Lines are added only while a renderer
        /// exists: the gamer's display name if a gamer was set, otherwise the stage name, then the
        /// world position and the avatar's height.
        /// </summary>
        public override List<String> Info()
        {
            info.Clear();
            if (avatarRenderer != null)
            {
                if (this.gamer != null)
                {
                    info.Add(gamer.DisplayName);
                } 
                else
                {
                    info.Add(this.Name);
                }
                info.Add("Position " + avatarRenderer.World.Translation.ToString());
                info.Add("Height   " + this.avatarDescription.Height.ToString());
            }
            return info;
        }
    }
}
