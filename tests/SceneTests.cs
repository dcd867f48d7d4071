/*
 * Builds a scene of cameras, meshes and lights, and checks the per-type counts, name uniqueness
 * and culling against one camera. Each Scene.Update keeps only the elements that camera can see. A
 * RenderManager then draws each renderable once for every visible mesh that holds it, or fewer
 * times when MaxNumberOfFrames caps it. The other tests cover effect parameters, world bounding
 * boxes, removal, disposal of render states, and how ChaseCamera springs towards its desired
 * position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObneVio.Graphics3D;
using Xunit;
using DirectionalLight = ObneVio.Graphics3D.DirectionalLight;

namespace ObneVio.Tests
{
    public class SceneTests
    {
        /// <summary>
        /// Each mesh is positioned and updated before it is returned, so its world box already
        /// follows _position when it is added to the scene.
        /// </summary>
        private static Mesh MeshAt(string _name, Vector3 _position, params Renderable[] _renderables)
        {
            Mesh mesh = new Mesh(_name, true);
            foreach (Renderable renderable in _renderables) mesh.AddRenderable(renderable);
            mesh.Set(_position);
            mesh.Update();
            return mesh;
        }

        [Fact]
        public void Scene_counts_and_culls_its_elements_and_RenderManager_draws_each_renderable_once_per_visible_mesh()
        {
            using (TestApplication application = new TestApplication())
            {
                // Runs one frame first so the graphics device is ready before content loads.
                application.Frames(1);
                GraphicsDevice device = application.GraphicsDevice;
                ContentManager content = new ContentManager(application.Services, TestApplication.ContentRoot);
                Renderable[] renderables =
                {
                    new ModelsRenderable(device, "Cube", content),
                    new EnvmapModelsRenderable(device, "CubeEnvmap", content),
                    new LightMapModelsRenderable(device, "CubeDual", content)
                };

                Camera camera = new Camera("Camera", true, device.Viewport);
                // The camera at z 10 looks at the origin. The meshes at x ±1 are in view, Behind
                // at z 50 lies behind the camera, and the point light at z 500 is far away.
                camera.Set(new Vector3(0, 0, 10), Vector3.Zero);
                camera.Update();
                Camera other = new Camera("Other", true, device.Viewport);
                Mesh left = MeshAt("Left", new Vector3(-1, 0, 0), renderables);
                Mesh right = MeshAt("Right", new Vector3(1, 0, 0), renderables);
                Mesh behind = MeshAt("Behind", new Vector3(0, 0, 50), renderables);
                DirectionalLight sun = new DirectionalLight("Sun", true);
                PointLight far = new PointLight("Far", true);
                far.Set(new Vector3(0, 0, 500));
                far.Update();

                Scene scene = new Scene();
                foreach (Element element in new Element[] { camera, other, left, right, behind, sun, far }) scene.Add(element);
                // The counts cover everything added: 2 cameras, 3 meshes, 1 directional light, 1
                // point light and 0 spot lights.
                Assert.Equal(new[] { 2, 3, 1, 1, 0 }, new[] { scene.CamerasCount, scene.MeshesCount, scene.DirectionalLightsCount, scene.PointLightsCount, scene.SpotLightsCount });
                SystemException repeated = Assert.Throws<SystemException>(() => scene.Add(new Mesh("Left", true)));
                // The expected text keeps the two spaces as the message has them.
                Assert.Equal("This element Left  is already loaded in the scene.", repeated.Message);

                // After culling against camera, only Left and Right remain, the far point light is
                // dropped, and Cameras lists only the other camera.
                scene.Update(camera);
                Assert.Equal(new[] { left, right }, scene.Meshes);
                Assert.Equal(new[] { sun }, scene.DirectionalLights);
                Assert.Empty(scene.PointLights);
                Assert.Equal(new[] { other }, scene.Cameras);

                RenderManager renderManager = new RenderManager(device, camera);
                foreach (Renderable renderable in renderables) renderManager.Add(renderable);
                long draws = device.Metrics.DrawCount;
                renderManager.Draw(scene);
                // 3 renderables × 2 visible meshes = 6 draws, and each frame list is emptied once
                // it has been drawn.
                Assert.Equal(6L, device.Metrics.DrawCount - draws);
                foreach (Renderable renderable in renderables) Assert.Empty(renderable.FrameList);

                // the cube's effect takes its emissive colour, and the light as it is at each draw
                ModelsRenderable cube = (ModelsRenderable)renderables[0];
                // ContentManager caches by asset name, so this is the same model the cube
                // renderable loaded.
                BasicEffect effect = (BasicEffect)content.Load<Model>("Cube").Meshes[0].Effects[0];
                cube.LightingEnabled = true;
                cube.EmissiveColor = new Vector3(0.5f, 0, 0);
                renderManager.Draw(scene);
                // Pointing the sun from (-10, 0, 0) at the origin shows that the effect takes the
                // light's direction as it is at each draw.
                sun.Set(new Vector3(-10, 0, 0), Vector3.Zero);
                sun.Update();
                renderManager.Draw(scene);
                Assert.True(Vector3.Distance(sun.Direction, effect.DirectionalLight0.Direction) < 0.001f);
                Assert.Equal(cube.EmissiveColor, effect.EmissiveColor);

                // Capped at one frame each, the three renderables make 3 draws instead of 6.
                foreach (Renderable renderable in renderables) renderable.MaxNumberOfFrames = 1;
                draws = device.Metrics.DrawCount;
                renderManager.Draw(scene);
                Assert.Equal(3L, device.Metrics.DrawCount - draws);

                Mesh late = new Mesh("Late", true);
                late.AddRenderable(renderables[0]);
                late.Update();
                // At the origin, the world box equals the renderable's local box. At z 50 the
                // maximum is shifted by (0, 0, 50).
                Assert.Equal(renderables[0].LocalAABB, late.WorldAABB);
                late.Set(new Vector3(0, 0, 50));
                late.ClearAllRenderables();
                late.AddRenderable(renderables[0]);
                late.Update();
                Assert.Equal(renderables[0].LocalAABB.Max + new Vector3(0, 0, 50), late.WorldAABB.Max);

                // Elements can be removed by object or by name. A name that is no longer present
                // returns false.
                Assert.True(scene.Remove(behind));
                Assert.True(scene.Remove("Sun"));
                Assert.False(scene.Remove("Sun"));
                Assert.Equal(new[] { 2, 0 }, new[] { scene.MeshesCount, scene.DirectionalLightsCount });

                // a disposed renderable releases the render states it made
                foreach (Renderable renderable in renderables)
                {
                    // Drawing once creates the render states, and Dispose then releases the ones
                    // left set on the device.
                    renderable.Draw(renderManager);
                    renderable.Dispose();
                    Assert.True(device.RasterizerState.IsDisposed);
                    Assert.True(device.DepthStencilState.IsDisposed);
                }
            }
        }

        [Fact]
        public void ChaseCamera_springs_towards_its_desired_position()
        {
            ChaseCamera camera = new ChaseCamera("Chase", true, new Viewport(0, 0, 640, 480));
            camera.ChasePosition = new Vector3(0, 0, -20);
            camera.ChaseDirection = Vector3.Forward;
            Vector3 desired = camera.DesiredPosition;

            // Over the first ten steps of 1/60 second the gap to the desired position shrinks
            // every time. After 600 more steps, or ten seconds, it is under 0.01.
            float distance = Vector3.Distance(desired, camera.CameraPosition);
            for (int i = 0; i < 10; i++)
            {
                camera.Update(1 / 60f);
                float next = Vector3.Distance(desired, camera.CameraPosition);
                Assert.True(next < distance);
                distance = next;
            }
            for (int i = 0; i < 600; i++) camera.Update(1 / 60f);
            Assert.True(Vector3.Distance(camera.DesiredPosition, camera.CameraPosition) < 0.01f);
            Assert.Equal(camera.LookAt, camera.CameraTarget);

            camera.ChasePosition = Vector3.Zero;
            // Reset snaps the camera to the desired position and zeroes its velocity.
            camera.Reset();
            Assert.Equal(camera.DesiredPosition, camera.CameraPosition);
            Assert.Equal(Vector3.Zero, camera.Velocity);
        }
    }
}
