/*
 * Checks that InfoStage and SafeAreaStage draw into the back buffer, by reading the pixels a
 * ProbeStage captures after them in the same frame. It also checks that both stages dispose of
 * their SpriteBatch and their font or texture on UnloadContent, and draw again after LoadContent.
 * Those private objects are read by field name through PrivateFields.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObneVio.Stages;
using Xunit;

namespace ObneVio.Tests
{
    public class ResourceStagesTests
    {
        /// <summary>
        /// Scans rows _top to _bottom - 1, across x 10 to 199, for a pixel with red and green above
        /// 200 and blue below 100. It returns at the first match. These tests take that colour as
        /// drawn text.
        /// </summary>
        private static bool RowHasText(ProbeStage _probe, int _top, int _bottom)
        {
            for (int y = _top; y < _bottom; y++)
            {
                for (int x = 10; x < 200; x++)
                {
                    Color pixel = _probe.Pixel(x, y);
                    if (pixel.R > 200 && pixel.G > 200 && pixel.B < 100) return true;
                }
            }
            return false;
        }

        [Fact]
        public void InfoStage_draws_the_lines_of_the_stages_added_to_it()
        {
            using (TestApplication application = new TestApplication())
            {
                InfoStage infoStage = new InfoStage(application, true);
                ProbeStage probe = new ProbeStage(application, "Probe", true) { CaptureBackBuffer = true };
                application.StagesManager.AddStage(infoStage);
                // The probe is added after the drawing stage so that its Draw captures what that
                // stage drew in the same frame.
                application.StagesManager.AddStage(probe);

                application.Frames(1);
                // With nothing in its list, InfoStage draws no text.
                Assert.False(RowHasText(probe, 0, 200));

                infoStage.AddToList(new ProbeStage(application, "First", true));
                // InfoStage can list itself; its line is the second one drawn.
                infoStage.AddToList(infoStage);
                application.Frames(1);

                // "First" at y 10, a blank line, then "InfoStage" at y 50
                Assert.True(RowHasText(probe, 10, 28));
                // Each row range here is checked both for text and for the gaps between lines.
                Assert.False(RowHasText(probe, 32, 48));
                Assert.True(RowHasText(probe, 50, 68));
                Assert.False(RowHasText(probe, 72, 200));

                // unloading releases the batch and the font, and loading again draws the lines again
                SpriteBatch batch = PrivateFields.Get<SpriteBatch>(infoStage, "spriteBatch");
                SpriteFont font = PrivateFields.Get<SpriteFont>(infoStage, "font");
                infoStage.UnloadContent();
                Assert.True(batch.IsDisposed);
                Assert.True(font.Texture.IsDisposed);
                infoStage.LoadContent();
                application.Frames(1);
                Assert.True(RowHasText(probe, 50, 68));
            }
        }

        [Fact]
        public void SafeAreaStage_darkens_the_borders_and_leaves_the_centre()
        {
            using (TestApplication application = new TestApplication())
            {
                ProbeStage probe = new ProbeStage(application, "Probe", true) { CaptureBackBuffer = true };
                SafeAreaStage safeArea = new SafeAreaStage(application, true);
                application.StagesManager.AddStage(safeArea);
                application.StagesManager.AddStage(probe);
                application.Frames(1);

                // unloading releases the batch and the texture, and loading again draws the borders again
                SpriteBatch batch = PrivateFields.Get<SpriteBatch>(safeArea, "spriteBatch");
                Texture2D texture = PrivateFields.Get<Texture2D>(safeArea, "texture");
                safeArea.UnloadContent();
                Assert.True(batch.IsDisposed);
                Assert.True(texture.IsDisposed);
                safeArea.LoadContent();
                application.Frames(1);

                // The centre keeps the clear colour, CornflowerBlue.
                Color centre = probe.Pixel(probe.Width / 2, probe.Height / 2);
                Assert.Equal(Color.CornflowerBlue, centre);

                // The border is 5% of the width, truncated. At a width of 800 the border is 40,
                // the left sample sits at x 20 and the inside sample at x 42.
                int border = (int)(probe.Width * 0.05f);
                Color left = probe.Pixel(border / 2, probe.Height / 2);
                Color right = probe.Pixel(probe.Width - 1 - border / 2, probe.Height / 2);
                Color inside = probe.Pixel(border + 2, probe.Height / 2);
                Assert.Equal(Color.CornflowerBlue, inside);
                foreach (Color darkened in new[] { left, right, probe.Pixel(probe.Width / 2, 1), probe.Pixel(probe.Width / 2, probe.Height - 2) })
                {
                    // Each border sample, left, right, top and bottom, keeps between 60% and 70%
                    // of the centre's blue.
                    Assert.InRange(darkened.B, centre.B * 0.6f, centre.B * 0.7f);
                }
            }
        }
    }
}
