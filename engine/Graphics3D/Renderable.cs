/*
 * Base for drawable resources shared by many scene objects. Elements queue themselves with
 * AddToDraw, a subclass's Draw renders once per queued Frame and then calls the base Draw, which
 * empties the queue for the next round.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObneVio.Graphics3D
{
    public abstract class Renderable
    {
        protected string name;
        protected bool enable = true;

        protected BoundingBox localAABB;
        protected List<Frame> frameList;

        /// <summary>
        /// Cap on queued frames per draw; AddToDraw silently drops frames beyond it, such as the
        /// 1001st with the default.
        /// </summary>
        private int maxFramesToDraw = 1000;

        protected GraphicsDevice graphicsDevice;

        #region Interface

        #region Attribute Methods

        public string Name { get { return name; } }
        public bool Enable { get { return enable; } set { enable = value; } }

        public BoundingBox LocalAABB { get { return localAABB; } }
        public List<Frame> FrameList { get { return frameList; } }

        public int MaxNumberOfFrames { get { return maxFramesToDraw; } set { maxFramesToDraw = value; } }

        #endregion

        #region Instance Methods

        public Renderable(GraphicsDevice _graphicsDevice)
        {
            if (_graphicsDevice == null)
            {
                throw new ArgumentNullException("_graphicsDevice = NULL on public Renderable(GraphicsDevice _graphicsDevice)");
            }

            graphicsDevice = _graphicsDevice;

            frameList = new List<Frame>(5);
        }

        public virtual void Dispose()
        {
            if (frameList != null)
            {
                frameList.Clear();
                frameList = null;
            }

            graphicsDevice = null;
        }

        public void AddToDraw(Frame _frame)
        {
            // Nothing is queued while disabled, and the same Frame added twice is drawn twice.
            if (enable && frameList.Count < maxFramesToDraw) { frameList.Add(_frame); }
        }

        /// <summary>
        /// Subclasses call this last so the queue empties even when they skip drawing.
        /// </summary>
        public virtual void Draw(RenderManager _renderManager)
        {
            frameList.Clear();
        }

        #endregion

        #endregion
    }
}
