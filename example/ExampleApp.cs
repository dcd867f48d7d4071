/*
 * Sets up a program that runs a 1280 by 720 window and registers a fixed chain of engine stages in
 * this order, ending with InfoStage. ExampleStage is the example's own stage, and it draws on the
 * stages registered around it.
 */
using ObneVio.Stages;

namespace Example
{
    /// <summary>
    /// The engine's stages, added the way GameApp adds them, and the example's own stage that sets up one screen from them.
    /// </summary>
    public class ExampleApp : ObneVio.Application.Application
    {
        /// <summary>
        /// The engine stages that load assets receive this folder, and ExampleStage also uses it
        /// for the ContentManagers it creates itself.
        /// </summary>
        public const string ContentRoot = "Content";

        public ExampleApp()
        {
            // These values are only the preferred size; ExampleStage later reads the real
            // viewport, so its right-aligned layout follows whatever size is actually granted.
            graphicsDeviceManager.PreferredBackBufferWidth = 1280;
            graphicsDeviceManager.PreferredBackBufferHeight = 720;
        }

        protected override void OnConstructor()
        {
            stagesManager.AddStage(new InputsStage(this, true));
            stagesManager.AddStage(new SoundsStage(this, true, "SoundsStage", ContentRoot));
            stagesManager.AddStage(new MediaStage(this, true, "MediaStage", ContentRoot));
            stagesManager.AddStage(new GamepadLayoutCamera(this, true, "GamepadLayoutCamera"));
            stagesManager.AddStage(new ImagesStage(this, true, "ImagesStage", ContentRoot));
            stagesManager.AddStage(new SpritesStage(this, true, "SpritesStage", ContentRoot));
            stagesManager.AddStage(new ParticlesStage(this, true, "ParticlesStage"));
            stagesManager.AddStage(new ControlsStage(this, true, "ControlsStage", "InputsStage"));
            stagesManager.AddStage(new NetworkSessionStage(this, true));
            stagesManager.AddStage(new AvatarAnimsStage(this, "AvatarAnimsStage", true, ContentRoot));
            stagesManager.AddStage(new AvatarStage(this, true, "AvatarStage"));
            // ExampleStage later looks up the other stages by these name strings, and by the
            // default names of the stages that get no name here (InputsStage, NetworkSessionStage,
            // SafeAreaStage, InfoStage). A renamed stage makes its cast or lookup there fail.
            stagesManager.AddStage(new ExampleStage(this));
            stagesManager.AddStage(new SafeAreaStage(this, true));

            // Add this line as the last loaded stage
            stagesManager.AddStage(new InfoStage(this, true));

            base.OnConstructor();
        }

        static void Main(string[] args)
        {
            // The using block disposes the application once Run returns, including after the
            // window is closed.
            using (ExampleApp example = new ExampleApp())
                example.Run();
        }
    }
}
