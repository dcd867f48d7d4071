/*
 * Keeps a named, indexed set of avatar animations for the rest of the engine. LoadContent fills a
 * dictionary and a parallel list with the built-in XNA presets, each stored under a key that
 * matches its preset name. GetAnimation(string) looks a name up and, on a miss, loads custom
 * animation data through this stage's own ContentManager and appends it to both collections.
 * GetAnimation(int) reads the list by position. Both collections are created in LoadContent, so it
 * must run before Count or either GetAnimation is used.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using System.Collections.Generic;
using CustomAvatarAnimation;

namespace ObneVio.Stages
{
    public class AvatarAnimsStage : Stage
    {

        #region Fields

        /// <summary>
        /// Keyed lookup by animation name. It holds the same instances as animationsList, so the
        /// two are always added to and cleared together.
        /// </summary>
        Dictionary<string, IAvatarAnimation> animations = null;             // Avatar Animations
        /// <summary>
        /// Insertion-ordered copy of the same animations, which gives each one a stable index for
        /// GetAnimation(int). Presets take 0 to 30 in LoadContent order, and each later custom load
        /// goes on the end.
        /// </summary>
        List<IAvatarAnimation>               animationsList = null;      

        string name = "AvatarAnimsStage";

        ContentManager contentManager     = null;                           // To load Animations class "ContentManager" and not "ResourceContentManager" when the project is based in "ObneVio_Library_ContentPipeline"

        #endregion


        #region Properties

        public override string Name
        { get { return name; } }


        public override bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }


        /// <summary>
        /// Counts presets plus any custom animations loaded so far, e.g. 31 after LoadContent and
        /// 32 after one new name passes through GetAnimation(string). Reads animationsList, which
        /// is null until LoadContent runs and again after Dispose.
        /// </summary>
        public int Count
        {
            get
            {
                return animationsList.Count;
            }
        }

        #endregion


        #region Constructors and Destructors

        /// <summary>
        /// The argument order here is name before enabled, unlike ImagesStage and SpritesStage. The
        /// ContentManager is built on the application's service provider and rooted at the given
        /// directory. In this class it is used only by GetAnimation(string), and it is unloaded in
        /// UnloadContent.
        /// </summary>
        public AvatarAnimsStage(Application.Application _application, string _name, bool _enabled, string _contentRootDirectory) : base(_application)
        {
            name    = _name;
            enabled = _enabled;


            contentManager = new ContentManager(application.Services, _contentRootDirectory);
        }

        public override void Initialize()
        {
        }

        /// <summary>
        /// Releases the list and the ContentManager. Disposing the ContentManager also frees any
        /// custom animation data it loaded.
        /// </summary>
        public override void Dispose()
        {
            if (animationsList != null)
            {
                animationsList.Clear();
                animationsList = null;
            }

            if (contentManager != null)
            {
                contentManager.Dispose();
                contentManager = null;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Builds fresh collections on each call, so running it again replaces the old ones instead
        /// of hitting duplicate keys in Dictionary.Add. Each preset is stored under a string equal
        /// to its enum member name, so presets and custom assets are found through the same
        /// GetAnimation(string) call. There are 31 entries: Celebrate is index 0, Clap is 1 and
        /// Wave is 30. Inserting or reordering these lines shifts every index that callers pass to
        /// GetAnimation(int).
        /// </summary>
        public override void LoadContent()
        {
            animations     = new Dictionary<string, IAvatarAnimation>();
            animationsList = new List<IAvatarAnimation>();



            IAvatarAnimation animation;
            animation = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
            animations.Add("Celebrate", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.Clap);
            animations.Add("Clap", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.FemaleAngry);
            animations.Add("FemaleAngry", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.FemaleConfused);
            animations.Add("FemaleConfused", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.FemaleCry);
            animations.Add("FemaleCry", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleCheckNails);
            animations.Add("FemaleIdleCheckNails", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleFixShoe);
            animations.Add("FemaleIdleFixShoe", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleLookAround);
            animations.Add("FemaleIdleLookAround", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleShiftWeight);
            animations.Add("FemaleIdleShiftWeight", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.FemaleLaugh);
            animations.Add("FemaleLaugh", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.FemaleShocked);
            animations.Add("FemaleShocked", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.FemaleYawn);
            animations.Add("FemaleYawn", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.MaleAngry);
            animations.Add("MaleAngry", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.MaleConfused);
            animations.Add("MaleConfused", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.MaleCry);
            animations.Add("MaleCry", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.MaleIdleCheckHand);
            animations.Add("MaleIdleCheckHand", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.MaleIdleLookAround);
            animations.Add("MaleIdleLookAround", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.MaleIdleShiftWeight);
            animations.Add("MaleIdleShiftWeight", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.MaleIdleStretch);
            animations.Add("MaleIdleStretch", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.MaleLaugh);
            animations.Add("MaleLaugh", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.MaleSurprised);
            animations.Add("MaleSurprised", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.MaleYawn);
            animations.Add("MaleYawn", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.Stand0);
            animations.Add("Stand0", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.Stand1);
            animations.Add("Stand1", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.Stand2);
            animations.Add("Stand2", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.Stand3);
            animations.Add("Stand3", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.Stand4);
            animations.Add("Stand4", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.Stand5);
            animations.Add("Stand5", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.Stand6);
            animations.Add("Stand6", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.Stand7);
            animations.Add("Stand7", animation);
            animationsList.Add(animation);
            animation = new AvatarAnimation(AvatarAnimationPreset.Wave);
            animations.Add("Wave", animation);
            animationsList.Add(animation);


            // Everything above is built synchronously, so the stage reports full progress straight
            // away.
            contentLoaded           = true;
            contentLoadedPercentual = 100.0f;
        }

        /// <summary>
        /// Empties both collections and unloads every asset the ContentManager loaded, so custom
        /// animations have to be reloaded through GetAnimation(string). After this, even a preset
        /// name such as "Wave" is no longer in the dictionary. It would be sent to the
        /// ContentManager as an asset name until LoadContent runs again.
        /// </summary>
        public override void UnloadContent()
        {
            animations.Clear();
            animationsList.Clear();
            contentManager.Unload();

            contentLoaded           = false;
            contentLoadedPercentual = 0.0f;
        }

        public override void BeginRun()
        {
        }

        public override void Update(float _time)
        {
        }

        public override void EndRun()
        {
        }
 
        public override void BeginDraw()
        {
        }

        public override void Draw(float _time)
        {
        }

        public override void EndDraw()
        {
        }

        public override void OnActivated(object _sender, EventArgs _args)
        {
        }
        public override void OnDeactivated(object _sender, EventArgs _args)
        {
        }

        public override void ShowMissingRequirementMessage(Exception _exception)
        {
        }
              
        /// <summary>
        /// Lazy loader keyed by asset name. On the first request, the name is loaded through the
        /// ContentManager as CustomAvatarAnimationData and wrapped in a CustomAvatarAnimationPlayer
        /// built from its name, length, keyframes and expression keyframes. The result is cached
        /// under the requested name, so later calls return it without touching content. If Load
        /// throws, the exception propagates and nothing is added.
        /// </summary>
        public IAvatarAnimation GetAnimation(string _animationName)
        {
            if (!animations.ContainsKey(_animationName))
            {
                // The asset path is resolved against the ContentManager's current RootDirectory,
                // which SetContentRootDirectory can change.
                CustomAvatarAnimationData animationData = contentManager.Load<CustomAvatarAnimationData>(_animationName);
                CustomAvatarAnimationPlayer animation   = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes, animationData.ExpressionKeyframes);

                // The animation goes into both collections so it also gets the next index; e.g.
                // the first custom load after LoadContent becomes index 31.
                animations.Add(_animationName, animation);
                animationsList.Add(animation);
            }

            return animations[_animationName];
        }

        /// <summary>
        /// Returns null instead of throwing for any index outside 0..Count-1, e.g. -1 or 31 right
        /// after LoadContent.
        /// </summary>
        public IAvatarAnimation GetAnimation(int _animationIndex)
        {
            if (_animationIndex < 0 || _animationIndex >= animationsList.Count)
            {
                return null;
            }

            return animationsList[_animationIndex];
        }


        /// <summary>
        /// Changes where later GetAnimation(string) misses look for assets. Animations already
        /// cached are left as they are. The dictionary key is only the requested name, not the full
        /// path, so the same name under two roots maps to one entry, and the second is never
        /// loaded.
        /// </summary>
        public void SetContentRootDirectory(string _currentDirectory)
        {
            if (contentManager != null)
            {
                contentManager.RootDirectory = _currentDirectory;
            }
        }


        /// <summary>
        /// Reuses the info list inherited from Stage and clears it first. Callers get the same list
        /// object each time, with only the stage name in it.
        /// </summary>
        public override List<string> Info()
        {
            info.Clear();

            info.Add(Name);
            
            return info;
        }

        #endregion
    }
}
