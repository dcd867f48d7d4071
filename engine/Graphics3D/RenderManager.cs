#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace ObneVio.Graphics3D
{
    /// <summary>
    /// RENDER MANAGER.
    /// </summary>
    public class RenderManager
    {
        // Graphics Device.
        private GraphicsDevice graphicsDevice;

        // Camera.
        private Camera camera;

        // Renderables.
        private List<Renderable> renderables = new List<Renderable>(64);

        // Renderables dictionary.
        Dictionary<string, Renderable> renderablesDictionary = new Dictionary<string, Renderable>(64);

        /// <summary>
        /// Gets the graphics devices
        /// </summary>
        public GraphicsDevice GraphicsDevice
        {
            get { return this.graphicsDevice; }
        }

        /// <summary>
        /// Gets the camera used to draw the scene.
        /// </summary>
        public Camera Camera
        {
            get { return this.camera; }
        }

        /// <summary>
        /// Gets or sets ambient light color.
        /// </summary>
        public Vector3 AmbientLightColor { get; set; }

        /// <summary>
        /// Gets or sets if fog is enabled.
        /// </summary>
        public bool FogEnabled { get; set; }

        /// <summary>
        /// Gets or sets fog values.
        /// </summary>
        public float FogStart { get; set; }

        /// <summary>
        /// Gets or sets fog values.
        /// </summary>
        public float FogEnd { get; set; }

        /// <summary>
        /// Gets or sets fog values.
        /// </summary>
        public Vector3 FogColor { get; set; }

        /// <summary>
        /// Gets visible meshes.
        /// </summary>
        public List<Mesh> Meshes { get; private set; }

        /// <summary>
        /// Gets visible directional lights.
        /// </summary>
        public List<DirectionalLight> DirectionalLights { get; private set; }

        /// <summary>
        /// Gets visible point lights.
        /// </summary>
        public List<PointLight> PointLights { get; private set; }

        /// <summary>
        /// Gets visible spot lights.
        /// </summary>
        public List<SpotLight> SpotLights { get; private set; }

        /// <summary>
        /// Gets visible cameras.
        /// </summary>
        public List<Camera> Cameras { get; private set; }

        /// <summary>
        /// Gets or sets cameras visible.
        /// </summary>
        public bool DrawCameras { get; set; }

        /// <summary>
        /// Gets or sets lights visible.
        /// </summary>
        public bool DrawLights { get; set; }

        /// <summary>
        /// Gets or sets meshes visible.
        /// </summary>
        public bool DrawMeshes { get; set; }

        /// <summary>
        /// Render Manager builder.
        /// </summary>
        /// <param name="_graphicsDevice">Graphics device.</param>
        /// <param name="_camera">Camera used to draw.</param>
        public RenderManager(GraphicsDevice _graphicsDevice, Camera _camera)
        {// Check arguments.
            // Both a device and a camera are required; every draw switches to the camera's
            // viewport.
            if (_graphicsDevice == null) throw new ArgumentNullException("_graphicsDevice = null on public RenderManager(GraphicsDevice _graphicsDevice, Camera _camera)");
            if (_camera == null) throw new ArgumentNullException("_camera = null on public RenderManager(GraphicsDevice _graphicsDevice, Camera _camera)");

            // Store graphics device.
            this.graphicsDevice = _graphicsDevice;

            // Store camera.
            this.camera = _camera;

            // Set initial parameters.
            this.AmbientLightColor = new Vector3(1.0f, 1.0f, 1.0f);
            this.FogEnabled = false;
            // Fog distances only matter once FogEnabled is set; it starts off.
            this.FogStart = 5.0f;
            this.FogEnd = 50.0f;
            this.FogColor = new Vector3(0.5f, 0.5f, 0.6f);
            // Replaces the list created by the field initializer; no renderables can be in either
            // yet.
            this.renderables = new List<Renderable>(64);

            // Control parameters.
            this.DrawCameras = false;
            this.DrawLights = false;
            this.DrawMeshes = true;
        }

        /// <summary>
        /// Draws all the elements in the scene depending of the graphics configuration.
        /// </summary>
        /// <param name="_scene">Scene to draw.</param>
        public void Draw(Scene _scene)
        {
            // Check arguments.
            if (_scene == null) throw new ArgumentNullException("_scene = null   void RenderManager.Draw(Scene _scene)");

            // Set viewport.
            Viewport viewport = graphicsDevice.Viewport;
            // The current viewport is saved above and restored at the end; an exception during
            // drawing leaves the camera's viewport set.
            this.graphicsDevice.Viewport = this.camera.Viewport;

            // Set variables.
            this.Meshes = _scene.Meshes;
            // Scene lists are read fresh on every Draw, so renderables see this scene's lights
            // during this call.
            this.DirectionalLights = _scene.DirectionalLights;
            this.PointLights = _scene.PointLights;
            this.SpotLights = _scene.SpotLights;
            this.Cameras = _scene.Cameras;

            // Add to draw renderables.
            if (this.DrawMeshes == true)
            {
                // All queuing happens before any renderable draws, so each renderable draws every
                // frame queued on it this pass.
                for (int i = 0; i < this.Meshes.Count; i++)
                {
                    this.Meshes[i].AddToDraw();
                }
            }

            // Lights and cameras are queued only when their flags are set; both start off while
            // meshes start on.
            if (this.DrawLights == true)
            {
                for (int i = 0; i < this.DirectionalLights.Count; i++)
                {
                    this.DirectionalLights[i].AddToDraw();
                }

                for (int i = 0; i < this.PointLights.Count; i++)
                {
                    this.PointLights[i].AddToDraw();
                }

                for (int i = 0; i < this.SpotLights.Count; i++)
                {
                    this.SpotLights[i].AddToDraw();
                }
            }

            if (this.DrawCameras == true)
            {
                for (int i = 0; i < this.Cameras.Count; i++)
                {
                    this.Cameras[i].AddToDraw();
                }
            }

            // Draw all renderables.
            for (int i = 0; i < this.renderables.Count; i++)
            {
                // Every registered renderable is called in the order it was added, including those
                // with nothing queued.
                this.renderables[i].Draw(this);
            }

            // Set viewport.
            this.graphicsDevice.Viewport = viewport;
        }

        /// <summary>
        /// Adds a renderable to the render manager.
        /// </summary>
        /// <param name="_renderable">Renderable to add.</param>
        /// <returns>Returns true if the renderable is correctly added.</returns>
        public bool Add(Renderable _renderable)
        {// Check arguments.
            if (_renderable == null) throw new ArgumentNullException("_renderable = null on  public bool RenderManager.Add(Renderable _renderable)");
            // Names are unique keys; a second renderable under an existing name throws instead of
            // replacing it, and a null name makes the dictionary throw ArgumentNullException.
            if (this.renderablesDictionary.ContainsKey(_renderable.Name) == true) throw new System.SystemException("This renderable " + _renderable.Name + "  is already loaded in the render manager.");

            // Add renderables in each dictionary.
            this.renderablesDictionary.Add(_renderable.Name, _renderable);
            // The list fixes draw order; the dictionary only serves name lookups.
            this.renderables.Add(_renderable);

            // Always true; every failure throws instead.
            return true;
        }

        /// <summary>
        /// Removes a renderable from the render manager.
        /// </summary>
        /// <param name="_renderable">Renderable to removefrom rendermanager.</param>
        /// <returns>Returns true if the renderable is correctly removed.</returns>
        public bool Remove(Renderable _renderable)
        {// Check arguments.
            if (_renderable == null) throw new ArgumentNullException("_renderable = null  on  public bool RenderManager.Remove(Renderable _renderable)");
            // Membership is checked by name, not by reference.
            if (this.renderablesDictionary.ContainsKey(_renderable.Name) == false) return false;

            // Remove from dictionaries.
            this.renderablesDictionary.Remove(_renderable.Name);
            this.renderables.Remove(_renderable);

            return true;
        }

        /// <summary>
        /// Removes a renderable from the render manager.
        /// </summary>
        /// <param name="_name">Renderable name to remove from rendermanager.</param>
        /// <returns>Returns true if the renderable is correctly removed.</returns>
        public bool Remove(string _name)
        {// Check arguments.
            // A null name makes ContainsKey throw ArgumentNullException.
            if (this.renderablesDictionary.ContainsKey(_name) == false) return false;

            // Remove from list and dictionary.
            this.renderables.Remove(this.renderablesDictionary[_name]);
            this.renderablesDictionary.Remove(_name);

            return true;
        }

        /// <summary>
        /// Gets a renderable from the render manager.
        /// </summary>
        /// <param name="_name">Renderable name to get.</param>
        /// <returns>Returns a reference to the according Renderable.</returns>
        public Renderable GetRenderable(string _name)
        {// Check if element is on the dictionary.
            // Returns null when the name is not registered.
            if (this.renderablesDictionary.ContainsKey(_name) == false) return null;
            return this.renderablesDictionary[_name];
        }

        /// <summary>
        /// Clear all renderables.
        /// </summary>
        public void ClearAllRenderables()
        {
            // Both collections are emptied together; the renderables themselves are not disposed.
            this.renderables.Clear();
            this.renderablesDictionary.Clear();
        }
    }
}
