#region Using Statements
using System;
#endregion

namespace ObneVio.Graphics3D
{
    /// <summary>
    /// SCENE. This class builds, update and destruct all scene content.
    /// </summary>
    public class Scene
    {
        // Elements in the scene.
        // List of elements.
        private System.Collections.Generic.List<Element> elements = new System.Collections.Generic.List<Element>(64);

        // Dictionary of elements.
        private System.Collections.Generic.Dictionary<string, Element> elementsDictionary = new System.Collections.Generic.Dictionary<string, Element>(64);

        // Number of cameras in the scene.
        private int camerasCount = 0;

        // Number of directional lights in the scene.
        private int directionalLightsCount = 0;

        // Number of point lights  in the scene.
        private int pointLightsCount = 0;

        // Number of spot lights in the scene.
        private int spotLightsCount = 0;

        // Number of meshes in the scene.
        private int meshesCount = 0;

        // List of cameras.
        private System.Collections.Generic.List<Camera> camerasList = new System.Collections.Generic.List<Camera>(64);

        // List of directional lights.
        private System.Collections.Generic.List<DirectionalLight> directionalLights = new System.Collections.Generic.List<DirectionalLight>(64);

        // List of point lights.
        private System.Collections.Generic.List<PointLight> pointLights = new System.Collections.Generic.List<PointLight>(64);

        // List of spot lights.
        private System.Collections.Generic.List<SpotLight> spotLights = new System.Collections.Generic.List<SpotLight>(64);

        // List of meshes.
        private System.Collections.Generic.List<Mesh> meshes = new System.Collections.Generic.List<Mesh>(64);

        /// <summary>
        /// Gets the number of cameras in the scene.
        /// </summary>
        public int CamerasCount
        {
            get
            {
                return this.camerasCount;
            }
        }

        /// <summary>
        /// Gets the number of directional lights in the scene.
        /// </summary>
        public int DirectionalLightsCount
        {
            get
            {
                return this.directionalLightsCount;
            }
        }

        /// <summary>
        /// Gets the number of point lights in the scene.
        /// </summary>
        public int PointLightsCount
        {
            get
            {
                return this.pointLightsCount;
            }
        }

        /// <summary>
        /// Gets the number of spot lights in the scene.
        /// </summary>
        public int SpotLightsCount
        {
            get
            {
                return this.spotLightsCount;
            }
        }

        /// <summary>
        /// Gets the number of meshes in the scene.
        /// </summary>
        public int MeshesCount
        {
            get
            {
                return this.meshesCount;
            }
        }

        /// <summary>
        /// Gets the cameras list in the scene.
        /// </summary>
        public System.Collections.Generic.List<Camera> Cameras
        {
            get
            {
                return this.camerasList;
            }
        }

        /// <summary>
        /// Gets the directional lights list in the scene.
        /// </summary>
        public System.Collections.Generic.List<DirectionalLight> DirectionalLights
        {
            get
            {
                return this.directionalLights;
            }
        }

        /// <summary>
        /// Gets the point lights list in the scene.
        /// </summary>
        public System.Collections.Generic.List<PointLight> PointLights
        {
            get
            {
                return this.pointLights;
            }
        }

        /// <summary>
        /// Gets the spot lights list in the scene.
        /// </summary>
        public System.Collections.Generic.List<SpotLight> SpotLights
        {
            get
            {
                return this.spotLights;
            }
        }

        /// <summary>
        /// Gets the meshes list in the scene.
        /// </summary>
        public System.Collections.Generic.List<Mesh> Meshes
        {
            get
            {
                return this.meshes;
            }
        }

        /// <summary>
        /// Scene Constructor.
        /// </summary>
        public Scene()
        {

        }

        /// <summary>
        /// Updates all elements in the scene with culling system.
        /// </summary>
        /// <param name="_camera">Camera that determinates visible elements..</param>
        public virtual void Update(Camera _camera)
        {
            // The camera is required because it both culls the elements and is left out of the
            // camera list.
            if (_camera == null) throw new ArgumentNullException("_camera = null on class Scene.Update(Camera _camera).");

            // Clear lists.
            this.camerasList.Clear();
            // The per-type lists are rebuilt on every Update and hold only the enabled, visible
            // elements from the last call. The counters hold every added element, so Meshes.Count
            // can be lower than MeshesCount.
            this.directionalLights.Clear();
            this.pointLights.Clear();
            this.spotLights.Clear();
            this.meshes.Clear();

            // Update all scene elements
            for (int i = 0; i < this.elements.Count; i++)
            {// Check if there are changes in the element.
                // The changed flag is reset on every element, enabled or not, so it only reads
                // true between a Set and the next Update.
                if (this.elements[i].changed == true) this.elements[i].changed = false;

                // Check if it is enabled.
                if (this.elements[i].Enabled == true)
                {// Check if it is visible (culling method).
                    // An element is listed only if its box meets both the camera's world box and
                    // its frustum. Because && short-circuits, the frustum test runs only when the
                    // boxes overlap. The camera passed in is never added to the camera list.
                    if (_camera.WorldAABB.Intersects(this.elements[i].WorldAABB) == true && _camera.BoundingFrustum.Intersects(this.elements[i].WorldAABB) == true)
                    {
                        // Depending of the element type add them in its proper list.
                        if (this.elements[i].Type == ElementType.Mesh) this.meshes.Add((Mesh)this.elements[i]);
                        else if (this.elements[i].Type == ElementType.PointLight) this.pointLights.Add((PointLight)this.elements[i]);
                        else if (this.elements[i].Type == ElementType.SpotLight) this.spotLights.Add((SpotLight)this.elements[i]);
                        else if (this.elements[i].Type == ElementType.DirectionalLight) this.directionalLights.Add((DirectionalLight)this.elements[i]);
                        else if (this.elements[i].Type == ElementType.Camera && this.elements[i] != _camera) this.camerasList.Add((Camera)this.elements[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an element to the scene.
        /// </summary>
        /// <param name="_element">Element to add.</param>
        /// <returns>Returns true if the elements is correctly added.</returns>
        public bool Add(Element _element)
        {
            // CHECK ELEMENT.
            if (_element == null) throw new ArgumentNullException("_element = null");
            // Names are unique keys. A duplicate throws instead of returning false, so every Add
            // that returns at all returns true.
            if (this.elementsDictionary.ContainsKey(_element.Name) == true) throw new System.SystemException("This element " + _element.Name + "  is already loaded in the scene.");

            // ADD ELEMENTS IN EACH DICTIONARY.
            if (_element.Type == ElementType.Camera) { this.camerasCount++; }

            // Each counter tracks added elements of its type, whatever their state or visibility.
            // Add and both Remove overloads must change the same counters in step.
            if (_element.Type == ElementType.DirectionalLight) { this.directionalLightsCount++; }

            if (_element.Type == ElementType.PointLight) { this.pointLightsCount++; }

            if (_element.Type == ElementType.SpotLight) { this.spotLightsCount++; }

            if (_element.Type == ElementType.Mesh) { this.meshesCount++; }

            // Add element.
            this.elementsDictionary.Add(_element.Name, _element);
            // The list keeps insertion order. Update walks it in that order, so each per-type list
            // follows the order of addition.
            this.elements.Add(_element);
            return true;
        }

        /// <summary>
        /// Removes an element from the scene.
        /// </summary>
        /// <param name="_element">Element to remove.</param>
        /// <returns>Returns true if the elements is correctly removed.</returns>
        public bool Remove(Element _element)
        {
            // CHECK ELEMENT.
            if (_element == null) throw new ArgumentNullException("_element = null");
            // Only the name is looked up. A missing name returns false and leaves the counters
            // untouched.
            if (this.elementsDictionary.ContainsKey(_element.Name) == false) return false;

            // SUBSTRACT ELEMENTS FROM EACH DICTIONARY.
            if (_element.Type == ElementType.Camera) { this.camerasCount--; }

            if (_element.Type == ElementType.DirectionalLight) { this.directionalLightsCount--; }

            if (_element.Type == ElementType.PointLight) { this.pointLightsCount--; }

            if (_element.Type == ElementType.SpotLight) { this.spotLightsCount--; }

            if (_element.Type == ElementType.Mesh) { this.meshesCount--; }

            // Remove element.
            this.elementsDictionary.Remove(_element.Name);
            // List.Remove searches linearly, so removal costs grow with the number of elements.
            this.elements.Remove(_element);
            return true;
        }

        /// <summary>
        /// Removes an element from the scene.
        /// </summary>
        /// <param name="_name">Element name to remove.</param>
        /// <returns>Returns true if the elements is correctly removed.</returns>
        public bool Remove(string _name)
        {
            // CHECK ELEMENT.
            if (this.elementsDictionary.ContainsKey(_name) == false) return false;

            // SUBSTRACT ELEMENTS FROM EACH DICTIONARY.
            Element element = this.elementsDictionary[_name];

            // Here the type comes from the stored element, since only the name is given.
            if (element.Type == ElementType.Camera) { this.camerasCount--; }

            if (element.Type == ElementType.DirectionalLight) { this.directionalLightsCount--; }

            if (element.Type == ElementType.PointLight) { this.pointLightsCount--; }

            if (element.Type == ElementType.SpotLight) { this.spotLightsCount--; }

            if (element.Type == ElementType.Mesh) { this.meshesCount--; }

            // Remove element.
            this.elements.Remove(this.elementsDictionary[_name]);
            // The list removal reads the dictionary entry, so it has to run before the entry is
            // removed.
            this.elementsDictionary.Remove(_name);
            return true;
        }

        /// <summary>
        /// Gets the element.
        /// </summary>
        /// <param name="_name">Element name.</param>
        /// <returns>Returns the element. If it is not found an exception will be sent.</returns>
        public Element GetElement(string _name)
        {
            // A missing name throws instead of returning null. A null name throws
            // ArgumentNullException from the dictionary.
            if (this.elementsDictionary.ContainsKey(_name) == false) throw new System.SystemException("The element " + _name + " it is not loaded in the scene.");

            return this.elementsDictionary[_name];
        }

        /// <summary>
        /// Clear all elements in the scene.
        /// </summary>
        public void ClearAllElements()
        {
            // The counters and the registry are reset here, but the per-type visible lists keep
            // their contents until the next Update.
            this.camerasCount = 0;
            this.directionalLightsCount = 0;
            this.pointLightsCount = 0;
            this.spotLightsCount = 0;
            this.meshesCount = 0;
            this.elements.Clear();
            this.elementsDictionary.Clear();
        }

    }
}
