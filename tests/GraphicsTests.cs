/*
 * Tests for the 2D drawing stages and the 2D camera. Images and sprites are queued with AddToDraw,
 * then drawn by a frame or by a direct Draw with a chosen elapsed time. The managers' draw counts
 * and the animations' Index are read back afterwards. Each draw empties the queue, so every step
 * queues again. Sprites are counted once per camera and are drawn only through cameras added since
 * the last draw. The last test checks the camera matrix against points worked out by hand.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObneVio.Graphics2D;
using ObneVio.Stages;
using Xunit;

namespace ObneVio.Tests
{
    public class GraphicsTests
    {
        [Fact]
        public void ImagesStage_draws_the_queued_images_refuses_a_repeated_name_and_animates_ImageAnim()
        {
            using (TestApplication application = new TestApplication())
            {
                ImagesStage images = new ImagesStage(application, true, "ImagesStage", TestApplication.ContentRoot);
                application.StagesManager.AddStage(images);
                application.Frames(1);
                ImagesManager manager = images.ImagesManager;

                // A second Image under the already used name White throws, with the exact message
                // checked below.
                Image image = new Image(manager, "White", "White");
                ImageAnim animation = new ImageAnim(manager, "Frames", "Frames", new Rectangle(0, 0, 16, 16));
                SystemException repeated = Assert.Throws<SystemException>(() => new Image(manager, "White", "White"));
                Assert.Equal("This image White  is already loaded.", repeated.Message);

                image.AddToDraw();
                animation.AddToDraw();
                application.Frames(1);
                // Both queued items draw in the next frame; in the frame after, with nothing
                // queued, the count is 0.
                Assert.Equal(2, manager.DrawnImages);
                Assert.Contains("Drawn Images 2", images.Info());
                application.Frames(1);
                Assert.Equal(0, manager.DrawnImages);

                // With TargetTimeStep 0.1 and draws of 0.05, the index moves every second draw, so
                // each index is seen on two draws. Forware stops on the last cell, 3, whose source
                // area starts at x = 3 × 16 = 48.
                animation.TargetTimeStep = 0.1f;
                animation.Index = 0;
                animation.AnimationType = AnimationType.Forware;
                int[] forward = { 0, 1, 2, 3, 3 };
                foreach (int index in forward)
                {
                    Assert.Equal(index, animation.Index);
                    animation.AddToDraw();
                    images.Draw(0.05f);
                    Assert.Equal(index, animation.Index);
                    animation.AddToDraw();
                    images.Draw(0.05f);
                }
                Assert.Equal(new Rectangle(48, 0, 16, 16), animation.SourceArea);

                // ForwareLoop wraps the last cell back to 0 after one full 0.1 step.
                animation.AnimationType = AnimationType.ForwareLoop;
                animation.AddToDraw();
                images.Draw(0.1f);
                Assert.Equal(0, animation.Index);

                // With the extra argument 4, this animation is expected to advance one cell per
                // 0.1 draw and wrap from 3 to 0.
                ImageAnim columns = new ImageAnim(manager, "Columns", "Frames", new Rectangle(0, 0, 16, 16), 4);
                foreach (int index in new[] { 1, 2, 3, 0 })
                {
                    columns.AddToDraw();
                    images.Draw(0.1f);
                    Assert.Equal(index, columns.Index);
                }
                // Three images are loaded, at indices 0 to 2, so index 3 throws.
                Assert.Throws<ArgumentOutOfRangeException>(() => manager.GetImage(3));

                // unloading releases the manager's SpriteBatch, and loading again draws with a new one
                SpriteBatch batch = PrivateFields.Get<SpriteBatch>(manager, "spriteBatch");
                images.UnloadContent();
                Assert.True(batch.IsDisposed);
                // After LoadContent a queued image draws again, and the count is 1.
                images.LoadContent();
                image.AddToDraw();
                application.Frames(1);
                Assert.Equal(1, manager.DrawnImages);
            }
        }

        [Fact]
        public void SpritesStage_draws_only_through_cameras_and_SpriteAnim_plays_once_or_in_a_loop()
        {
            using (TestApplication application = new TestApplication())
            {
                SpritesStage sprites = new SpritesStage(application, true, "SpritesStage", TestApplication.ContentRoot);
                application.StagesManager.AddStage(sprites);
                application.Frames(1);
                SpritesManager manager = sprites.SpritesManager;
                Viewport viewport = application.GraphicsDevice.Viewport;

                Sprite sprite = new Sprite(manager, "White", "White", Vector2.Zero);
                SpriteAnim animation = new SpriteAnim(manager, "Frames", "Frames", new Rectangle(0, 0, 16, 16), new Vector2(50, 50));

                sprite.AddToDraw();
                animation.AddToDraw();
                application.Frames(1);
                // With no camera, nothing is drawn.
                Assert.Equal(0, manager.DrawnSprites);

                // what was queued with no camera is not drawn later
                manager.AddCamera(new Camera(Vector2.Zero, viewport));
                application.Frames(1);
                Assert.Equal(0, manager.DrawnSprites);
                // Two sprites are loaded, so index 2 throws.
                Assert.Throws<ArgumentOutOfRangeException>(() => manager.GetSprite(2));

                sprite.AddToDraw();
                animation.AddToDraw();
                manager.AddCamera(new Camera(Vector2.Zero, viewport));
                manager.AddCamera(new Camera(new Vector2(100, 0), viewport));
                application.Frames(1);
                // Two sprites through two cameras count 4, each sprite once per camera. The camera
                // added earlier does not carry over.
                Assert.Equal(4, manager.DrawnSprites);
                Assert.Contains("Drawn Sprites 4", sprites.Info());

                Camera camera = new Camera(Vector2.Zero, viewport);
                animation.TargetTimeStep = 0.1f;
                // Played once from 0, each 0.1 draw advances a cell until it stops at 3 with
                // status Stop. The same Camera is added again before each draw.
                animation.Play();
                foreach (int index in new[] { 1, 2, 3, 3 })
                {
                    animation.AddToDraw();
                    manager.AddCamera(camera);
                    sprites.Draw(0.1f);
                    Assert.Equal(index, animation.Index);
                }
                Assert.Equal(AnimationStatus.Stop, animation.AnimationStatus);

                animation.AnimationType = AnimationType.ForwareLoop;
                // Play restarts from 0, since the sequence begins at 1 and not at 0; the loop then
                // wraps from 3 to 0.
                animation.Play();
                foreach (int index in new[] { 1, 2, 3, 0 })
                {
                    animation.AddToDraw();
                    manager.AddCamera(camera);
                    sprites.Draw(0.1f);
                    Assert.Equal(index, animation.Index);
                }
            }
        }

        [Fact]
        public void Camera_maps_the_world_to_the_screen_under_position_zoom_and_rotation()
        {
            Viewport screen = new Viewport(0, 0, 800, 600);
            // A camera at world (1000, 500) on an 800×600 screen puts that point at the centre
            // (400, 300). Its world viewport is the 800×600 rectangle around it, starting at (600,
            // 200).
            Camera camera = new Camera(new Vector2(1000, 500), screen);
            Vector2 centre = new Vector2(400, 300);

            Assert.Equal(centre, Vector2.Transform(new Vector2(1000, 500), camera.Matrix));
            Assert.Equal(new Rectangle(600, 200, 800, 600), camera.WorldViewport);

            camera.Zoom = new Vector2(2, 2);
            // Zoom 2 doubles distances from the centre, so a point 10 to the right lands 20 right
            // of centre.
            Assert.Equal(centre + new Vector2(20, 0), Vector2.Transform(new Vector2(1010, 500), camera.Matrix));

            // Rotation is in degrees: 90 turns the 20-pixel offset from +X to +Y. The result is
            // compared within a tolerance because of sine and cosine rounding.
            camera.Rotation = 90;
            Vector2 rotated = Vector2.Transform(new Vector2(1010, 500), camera.Matrix);
            Assert.True(Vector2.Distance(centre + new Vector2(0, 20), rotated) < 0.001f);

            // Moving the camera to the origin puts the origin at the centre, under the same zoom
            // and rotation.
            camera.Position = new Vector2(0, 0);
            Assert.Equal(centre, Vector2.Transform(Vector2.Zero, camera.Matrix));
        }
    }
}
