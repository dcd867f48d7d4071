/*
 * Runs the example game for two frames with a variable time step, then checks each engine stage it
 * sets up. It expects four images and one sprite drawn, a Sparks particle system reporting, a
 * network session in which it is host, a ready avatar renderer and a playing song. StartAudio is
 * called before the frames, and the network sessions are ended before the game is disposed.
 */
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using ObneVio.Stages;
using Xunit;

namespace ObneVio.Tests
{
    public class ExampleTests
    {
        [Fact]
        public void The_example_sets_up_its_screen_from_the_engine_stages()
        {
            using (Example.ExampleApp example = new Example.ExampleApp())
            {
                TestApplication.StartAudio();
                example.IsFixedTimeStep = false;
                example.RunOneFrame();
                example.RunOneFrame();
                ObneVio.Application.StagesManager stages = example.StagesManager;

                Assert.Equal(4, ((ImagesStage)stages.GetStage("ImagesStage")).ImagesManager.DrawnImages);
                Assert.Equal(1, ((SpritesStage)stages.GetStage("SpritesStage")).SpritesManager.DrawnSprites);
                Assert.Contains(stages.GetStage("ParticlesStage").Info(), line => line.StartsWith("Sparks Free Particles"));
                Assert.Contains("Is Host = True", stages.GetStage("NetworkSessionStage").Info());
                Assert.Equal(AvatarRendererState.Ready, ((AvatarStage)stages.GetStage("AvatarStage")).State);
                Assert.Equal(MediaState.Playing, ((MediaStage)stages.GetStage("MediaStage")).MediaManager.State);
                ((NetworkSessionStage)stages.GetStage("NetworkSessionStage")).EndNetworkSessions();
            }
        }
    }
}
