/*
 * Builds one demo screen by borrowing the managers of other stages, and adds an orange particle
 * emitter. ExampleStage's LoadContent finds each stage by name through the StagesManager and
 * caches it. It then creates images, a keyframe-driven sprite, sparks, two linked buttons, looping
 * music, a lit cube scene, a network session and an avatar, and lists every stage with InfoStage.
 * Update runs each frame and needs those fields to be set. It queues the 2D items, moves the
 * sprite, emits sparks, spins the cube and advances the avatar's wave. Draw renders only the 3D
 * scene. LoadContent must therefore run before the first Update or Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using ObneVio.Graphics2D;
using ObneVio.Graphics3D;
using ObneVio.Sounds;
using ObneVio.Stages;
using ObneVio.UserInterface;
using Camera2D = ObneVio.Graphics2D.Camera;
using DirectionalLight = ObneVio.Graphics3D.DirectionalLight;

namespace Example
{
    /// <summary>
    /// A particle system emitting the placeholder particle texture.
    /// </summary>
    public class SparksParticleSystem : ParticleSystem
    {
        public SparksParticleSystem(GraphicsDevice _graphicsDevice, ContentManager _contentManager)
            : base(_graphicsDevice, _contentManager, 200) { }

        public override void SetupParameters()
        {
            // The base setup runs first so that the name, texture and color assigned after it win
            // over anything the base assigns.
            base.SetupParameters();
            NAME = "Sparks";
            TEXTURE_FILE_NAME = "Particle";
            COLOR = Color.Orange;
        }
    }

    /// <summary>
    /// Once the other stages have loaded their content, it sets up one screen from them and moves it each frame.
    /// </summary>
    public class ExampleStage : Stage
    {
        /// <summary>
        /// These hold the stages fetched by name in LoadContent and stay null until it runs.
        /// </summary>
        private ImagesStage images;
        private SpritesStage sprites;
        private ParticlesStage particles;
        private AvatarStage avatar;
        private AvatarAnimsStage avatarAnimations;
        private GamepadLayoutCamera layoutCamera;

        private SpriteAnim spriteAnim;
        private Camera2D camera2D;
        private KeyframeAnimation keyframeAnimation = new KeyframeAnimation();
        /// <summary>
        /// This is one reusable output record; EvaluateTimeStep fills it in place each frame
        /// instead of returning a new keyframe.
        /// </summary>
        private AnimKeyframe keyframe = new AnimKeyframe();
        private SparksParticleSystem sparks;
        private Scene scene = new Scene();
        private Mesh cube;
        private RenderManager renderManager;
        /// <summary>
        /// Grows by 45 for every second of _time and is never reset, so the cube keeps turning for
        /// as long as the stage runs.
        /// </summary>
        private float angle;

        public ExampleStage(ObneVio.Application.Application _application) : base(_application)
        {
            enabled = true;
        }

        public override string Name { get { return "ExampleStage"; } }
        public override bool Enabled { get { return enabled; } set { enabled = value; } }

        public override void Initialize() { }
        public override void Dispose() { }
        public override void LoadContent()
        {
            // Each cast throws if a stage registered under the given name is of a different type.
            ObneVio.Application.StagesManager stages = application.StagesManager;
            images = (ImagesStage)stages.GetStage("ImagesStage");
            sprites = (SpritesStage)stages.GetStage("SpritesStage");
            particles = (ParticlesStage)stages.GetStage("ParticlesStage");
            avatar = (AvatarStage)stages.GetStage("AvatarStage");
            avatarAnimations = (AvatarAnimsStage)stages.GetStage("AvatarAnimsStage");
            layoutCamera = (GamepadLayoutCamera)stages.GetStage("GamepadLayoutCamera");
            SoundsManager sounds = ((SoundsStage)stages.GetStage("SoundsStage")).SoundsManager;
            // The layout is right-aligned to the viewport width measured once here. With a width
            // of 1280, the image sits at x 1080, the frames at x 1144 and both buttons at x 1080.
            Viewport viewport = application.GraphicsDevice.Viewport;

            // 2D: an image, an animated image, and a sprite moved by a keyframe animation through a camera
            new Image(images.ImagesManager, "Image", new Rectangle(viewport.Width - 200, 80, 128, 128), "Image");
            // No references to the image or the animated image are kept; Update fetches them again
            // by the names "Image" and "Frames", so these names must match there.
            ImageAnim frames = new ImageAnim(images.ImagesManager, "Frames", "Frames", new Rectangle(0, 0, 32, 32));
            frames.Position = new Vector2(viewport.Width - 136, 260);
            frames.TargetTimeStep = 0.25f;

            spriteAnim = new SpriteAnim(sprites.SpritesManager, "Walker", "Frames", new Rectangle(0, 0, 32, 32), Vector2.Zero);
            spriteAnim.AnimationType = AnimationType.ForwareLoop;
            spriteAnim.TargetTimeStep = 0.2f;
            spriteAnim.Scale = 2.0f;
            spriteAnim.Play();
            camera2D = new Camera2D(new Vector2(0, 0), viewport);
            // The keys are at times 0, 2 and 4. They sweep x from -300 to 300 and back while
            // rotation goes 0, 180, 360, so the last key returns to the first position and the
            // loop has no jump.
            keyframeAnimation.AddKeyFrame(0, new Vector2(-300, 200), 0, 1);
            keyframeAnimation.AddKeyFrame(2, new Vector2(300, 200), 180, 1);
            keyframeAnimation.AddKeyFrame(4, new Vector2(-300, 200), 360, 1);
            keyframeAnimation.PlayLoop();

            // This is a separate ContentManager rooted at the same content folder, so the
            // "Particle" texture comes from the same place as the stages' assets.
            sparks = new SparksParticleSystem(application.GraphicsDevice, new ContentManager(application.Services, ExampleApp.ContentRoot));
            // Registering the system with ParticlesStage hands over its running; this stage only
            // feeds it new particles in Update.
            particles.AddParticleSystem(sparks);

            // two buttons, linked, the first selected
            ControlsManager controls = ((ControlsStage)stages.GetStage("ControlsStage")).ControlsManager;
            // The buttons are 96 by 32 and start 50 apart. The first spans y 340 to 372 and the
            // second 390 to 422, which leaves an 18 pixel gap.
            Button play = NewButton(controls, sounds, "Play", new Rectangle(viewport.Width - 200, 340, 96, 32));
            Button quit = NewButton(controls, sounds, "Quit", new Rectangle(viewport.Width - 200, 390, 96, 32));
            // The links are set one way each, so Play has no previous button and Quit has no next
            // one.
            play.Next = quit;
            quit.Prev = play;
            play.Status = ControlStatus.Selected;
            // Plays once at load; each button also gets its own instance of the same "Beep" effect
            // for its press sound.
            sounds.GetSoundEffect("Beep").Play();

            // music
            ObneVio.Media.MediaManager media = ((MediaStage)stages.GetStage("MediaStage")).MediaManager;
            media.GetSong("Song");
            media.IsRepeating = true;
            media.Play("Song");

            // 3D: a cube lit by a directional light, seen by the gamepad's layout camera
            ModelsRenderable model = new ModelsRenderable(application.GraphicsDevice, "Cube", new ContentManager(application.Services, ExampleApp.ContentRoot));
            model.TextureEnabled = false;
            model.LightingEnabled = true;
            model.DiffuseColor = new Vector3(0.3f, 0.6f, 1.0f);
            cube = new Mesh("Cube", true);
            cube.AddRenderable(model);
            DirectionalLight light = new DirectionalLight("Light", true);
            light.Set(new Vector3(5, 10, 10), Vector3.Zero);
            scene.Add(cube);
            scene.Add(light);
            // The same model goes into the cube mesh, which the scene updates, and into the render
            // manager, which draws it. Both see it through the layout camera.
            renderManager = new RenderManager(application.GraphicsDevice, layoutCamera.Camera);
            renderManager.Add(model);

            // Xbox LIVE stand-ins: a session and a random avatar posed by an animation
            ((NetworkSessionStage)stages.GetStage("NetworkSessionStage")).CreateSession(NetworkSessionType.SystemLink, 1, 4);
            avatar.SetAvatar();
            // The avatar shares the 3D scene's camera, so both are viewed from the same point.
            avatar.Camera = layoutCamera.Camera;

            InfoStage info = (InfoStage)stages.GetStage("InfoStage");
            info.Color = Color.White;
            // This list repeats the stage names from ExampleApp, and a name added there must be
            // added here to appear in the info list.
            foreach (string name in new[] { "InputsStage", "SoundsStage", "MediaStage", "GamepadLayoutCamera", "ImagesStage", "SpritesStage", "ParticlesStage",
                "ControlsStage", "NetworkSessionStage", "AvatarAnimsStage", "AvatarStage", "ExampleStage", "SafeAreaStage", "InfoStage" })
            {
                info.AddToList(stages.GetStage(name));
            }

            // This reports loading as complete; UnloadContent resets both values but keeps every
            // cached reference.
            contentLoaded = true;
            contentLoadedPercentual = 100.0f;
        }

        private Button NewButton(ControlsManager _controls, SoundsManager _sounds, string _name, Rectangle _area)
        {
            Button button = new Button(_controls, _name, true, _area);
            // Prefixing the button name keeps the image names distinct. "Play" gets PlayReleased,
            // PlayPressed and PlaySelected, while both buttons share the assets ButtonReleased,
            // ButtonPressed and ButtonSelected.
            button.Button_Released = new Image(images.ImagesManager, _name + "Released", "ButtonReleased");
            button.Button_Pressed = new Image(images.ImagesManager, _name + "Pressed", "ButtonPressed");
            button.Button_Selected = new Image(images.ImagesManager, _name + "Selected", "ButtonSelected");
            button.SoundEffect_Pressed = _sounds.GetSoundEffectInstance("Beep");
            return button;
        }

        public override void UnloadContent()
        {
            contentLoaded = false;
            contentLoadedPercentual = 0.0f;
        }
        public override void BeginRun() { }
        public override void Update(float _time)
        {
            // These are requested for drawing on every Update, not once at load.
            images.ImagesManager.GetImage("Image").AddToDraw();
            images.ImagesManager.GetImage("Frames").AddToDraw();

            // This advances the looping animation by _time and writes the current x, y and
            // rotation into keyframe, which the sprite then copies.
            keyframeAnimation.EvaluateTimeStep(_time, keyframe);
            spriteAnim.Position = new Vector2(keyframe.X, keyframe.Y);
            spriteAnim.Rotation = keyframe.Rotation;
            spriteAnim.AddToDraw();
            // The sprite camera at the origin is handed to the sprites manager every frame, so the
            // sprite's keyframe positions are given through that camera.
            sprites.SpritesManager.AddCamera(camera2D);

            // Sparks are emitted at a fixed point that does not follow the viewport. With a 1280
            // by 720 view it sits below and left of the buttons.
            sparks.AddParticles(new Vector2(880, 560));

            // Here _time is seconds, as the TimeSpan conversion below also assumes. After 2
            // seconds angle is 90 and the cube receives (45, 90, 0), since the first component
            // turns at half speed.
            angle += 45.0f * _time;
            cube.Set(Vector3.Zero, new Vector3(angle / 2, angle, 0));
            cube.Update();
            scene.Update(layoutCamera.Camera);

            // The "Wave" animation is looked up by name every frame; its bone transforms and
            // expression then pose the avatar.
            IAvatarAnimation wave = avatarAnimations.GetAnimation("Wave");
            wave.Update(TimeSpan.FromSeconds(_time), true);
            avatar.SetPosition(wave.BoneTransforms, wave.Expression);
        }
        public override void EndRun() { }
        public override void BeginDraw() { }
        public override void Draw(float _time)
        {
            // The 2D items, particles and avatar are handed to their own stages, so this stage
            // draws only the 3D scene.
            renderManager.Draw(scene);
        }
        public override void EndDraw() { }
        public override void OnActivated(object _sender, EventArgs _args) { }
        public override void OnDeactivated(object _sender, EventArgs _args) { }
        public override void ShowMissingRequirementMessage(Exception _exception) { }
        public override List<string> Info()
        {
            // The info list is reused; it is cleared first so repeated calls return only the name,
            // not an ever-growing list.
            info.Clear();
            info.Add(Name);
            return info;
        }
    }
}
