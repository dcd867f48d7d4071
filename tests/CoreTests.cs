using System;
using System.Collections.Generic;
using ObneVio.Application;
using ObneVio.Stages;
using Xunit;

namespace ObneVio.Tests
{
    public class CoreTests
    {
        [Fact]
        public void GameApp_starts_with_its_stages_and_updates_only_the_enabled_ones()
        {
            // GameApp puts its own stages in on construction, so the two probes are added after
            // them.
            using (GameApp.GameApp game = new GameApp.GameApp())
            {
                List<string> log = new List<string>();
                game.StagesManager.AddStage(new ProbeStage(game, "On", true, log));
                game.StagesManager.AddStage(new ProbeStage(game, "Off", false, log));

                game.IsFixedTimeStep = false;
                // With IsFixedTimeStep off, RunOneFrame runs exactly one Update and one Draw, with
                // no catching up for elapsed time.
                game.RunOneFrame();

                foreach (string name in new[] { "GameGlobals", "InputsStage", "SoundsStage", "TilesImagesStage", "OverlayStage", "BackgroundStage12",
                    "ParticlesStage", "Start", "ComicBook", "SpritesMenusStage", "ImagesMenusStage", "ControlsMenusStage", "InfoStage" })
                {
                    Assert.Equal(name, game.StagesManager.GetStage(name).Name);
                }
                Assert.True(game.StagesManager.GetStage("Start").Enabled);
                Assert.False(game.StagesManager.GetStage("MainMenu").Enabled);

                GameApp.GameGlobals globals = (GameApp.GameGlobals)game.StagesManager.GetStage("GameGlobals");
                Assert.Same(((InputsStage)game.StagesManager.GetStage("InputsStage")).InputsManager, globals.InputsManager);
                Assert.Same(((SoundsStage)game.StagesManager.GetStage("SoundsStage")).SoundsManager, globals.SoundsManager);

                // Initialize and LoadContent reach every stage in the order added, disabled ones
                // too; Update and Draw reach only the enabled "On".
                Assert.Equal(new[] { "On.Initialize", "Off.Initialize", "On.LoadContent", "Off.LoadContent", "On.Update", "On.Draw" }, log);
            }
        }

        [Fact]
        public void StagesManager_refuses_unknown_and_repeated_names_and_keeps_the_order()
        {
            StagesManager stagesManager = new StagesManager();
            List<string> log = new List<string>();
            stagesManager.AddStage(new ProbeStage(null, "B", true, log));
            stagesManager.AddStage(new ProbeStage(null, "A", true, log));

            // The messages are matched word for word, so any change to the wording in
            // StagesManager fails these asserts.
            SystemException repeated = Assert.Throws<SystemException>(() => stagesManager.AddStage(new ProbeStage(null, "A", true)));
            Assert.Equal("This stage A is already loaded.", repeated.Message);
            SystemException unknown = Assert.Throws<SystemException>(() => stagesManager.GetStage("C"));
            Assert.Equal("This stage C it is not loaded.", unknown.Message);

            stagesManager.Update(0.1f);
            stagesManager.Draw(0.1f);
            // Stages get Update, then Draw, in the order they were added and not by name: B before
            // A.
            Assert.Equal(new[] { "B.Update", "A.Update", "B.Draw", "A.Draw" }, log);
        }
    }
}
