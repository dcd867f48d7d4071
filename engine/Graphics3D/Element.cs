/*
 * Base for scene objects that own a list of renderables and, through Frame, a world transform.
 * Update and AddToDraw are left to subclasses; in those shown, AddToDraw queues the element on
 * each of its renderables.
 */
using System.Collections.Generic;

namespace ObneVio.Graphics3D
{
    public abstract class Element : Frame
    {
        protected ElementType type;

        protected string name;
        protected int id;

        /// <summary>
        /// Left null here; each subclass constructor must create it before any renderable member is
        /// used.
        /// </summary>
        protected List<Renderable> renderables;

        protected bool enabled;
        internal bool changed;

        #region Interface

        public abstract void Update();

        public abstract void AddToDraw();

        public ElementType Type { get { return type; } }

        public string Name { get { return name; } }

        public int Id { get { return id; } }

        public int RenderablesCount { get { return renderables.Count; } }

        public bool Enabled { get { return enabled; } set { enabled = value; } }

        public virtual void AddRenderable(Renderable _renderable)
        {
            renderables.Add(_renderable);
        }

        public virtual void RemoveRenderable(Renderable _renderable)
        {
            renderables.Remove(_renderable);
        }

        public virtual void ClearAllRenderables()
        {
            renderables.Clear();
        }
        #endregion
    }
}
