using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObneVio.Graphics2D
{
    /// <summary>
    /// Controls animations one frame after the other.
    /// Each frame must have the same width and height.
    /// Frames must be in the texture ordored from left to right.
    /// </summary>
    public sealed class ImageAnim : Image
    {
        // animation options
        public int Index
        {
            get { return index; }
            // Clamped to 0..count. Because count is the last frame's index, Index = count shows
            // the last frame.
            set
            {
                index = value;

                if (index < 0)
                {
                    index = 0;
                }
                if (index > count)
                {
                    index = count;
                }
            }
        }
        public float TargetTimeStep
        {
            get { return targetTimeStep; }
            set { targetTimeStep = value; }
        }
        public AnimationType AnimationType
        {
            get { return animType; }
            set { animType = value; }
        }

        private int index; // frame in use        
        /// <summary>
        /// Holds the index of the last frame, not the frame total: a texture 256 wide with 64-wide
        /// frames has 4 frames and count 3.
        /// </summary>
        private int count; // number of frames in this animation texture
        private float currentTimeStep = 0.0f; // to control the animation
        private AnimationType animType = AnimationType.ForwareLoop; // draw always with a ForwareLoop type
        /// <summary>
        /// About 0.0333 seconds between frames.
        /// </summary>
        private float targetTimeStep = 1.0f / 30.0f; // 30 fps is the default anim velocity

        /// <summary>
        /// Generate an image that is composed by different columns with the same width.
        /// Counts internally the number of columns.
        /// </summary>
        /// <param name="_imagesManager">Can't be null.</param>
        /// <param name="_imageName">Must be unique. Can't be empty or null.</param>
        /// <param name="_textureName">Can't be empty or null.</param>
        /// <param name="_sourceArea">Width and Height can't be zero.</param>
        public ImageAnim(ImagesManager _imagesManager, string _imageName, string _textureName, Rectangle _sourceArea)
            : base(_imagesManager, _imageName, _textureName)
        {
            if (_sourceArea.IsEmpty)
            {
                throw new System.ArgumentNullException("_sourceArea on ImageAnim() constructor, can't be empty");
            }

            // After the first Draw, X is set from the frame index, so the frames must start at the
            // texture's left edge. Y still picks the row.
            sourceArea = _sourceArea;

            // The target starts where the source sits in the texture, with the origin at half its
            // size in whole pixels. A 64x32 source at (0,0) gives origin (32,16) and position
            // (32,16), its centre.
            targetArea = sourceArea;
            origen.X = targetArea.Width / 2;
            origen.Y = targetArea.Height / 2;

            position.X = targetArea.X + origen.X;
            position.Y = targetArea.Y + origen.Y;

            // number of frames
            count = (texture.Bounds.Width / sourceArea.Width) - 1;
        }
        /// <summary>
        /// Generate an image that is composed by different columns with the same width.
        /// The last column you can use could be lower than the number of columns you add as a parameter.
        /// </summary>
        /// <param name="_imagesManager">Can't be null.</param>
        /// <param name="_imageName">Must be unique. Can't be empty or null.</param>
        /// <param name="_textureName">Can't be empty or null.</param>
        /// <param name="_sourceArea">Width and Height can't be zero.</param>
        /// <param name="_count">The number of columns in the texture.</param>
        public ImageAnim(ImagesManager _imagesManager, string _imageName, string _textureName, Rectangle _sourceArea, int _count)
            : base(_imagesManager, _imageName, _textureName)
        {
            if (_sourceArea.IsEmpty)
            {
                throw new System.ArgumentNullException("_sourceArea on ImageAnim() constructor, can't be empty");
            }

            sourceArea = _sourceArea;

            targetArea = sourceArea;
            origen.X = targetArea.Width / 2;
            origen.Y = targetArea.Height / 2;

            position.X = targetArea.X + origen.X;
            position.Y = targetArea.Y + origen.Y;

            // index of the last frame, as in the other constructor
            count = _count - 1;
        }

        /// <summary>
        /// Draw the image on screen.
        /// </summary>
        /// <param name="_timeStep">Time step with which is compensate the fps.</param>
        /// <param name="_spriteBatch">All images are drawn in this SpriteBatch. Can't be null.</param>
        internal override void Draw(float _timeStep, SpriteBatch _spriteBatch)
        {
            // Frames advance only here, so an animation that isn't drawn stays on its frame. The
            // timer is reset to zero rather than reduced by the target, so leftover time is
            // dropped and at most one frame passes per draw. With a 1/30 s target and draws 1/20 s
            // apart, the animation runs at 20 frames per second.
            currentTimeStep += _timeStep;

            if (currentTimeStep >= targetTimeStep)
            {
                currentTimeStep = 0.0f;

                // Forware stops on the last frame, ForwareLoop wraps to 0, Reverce stops on 0, and
                // ReverceLoop wraps to count.
                if (animType == AnimationType.Forware)
                {
                    ++index;
                    if (index > count)
                    {
                        index = count;
                    }
                }
                else if (animType == AnimationType.ForwareLoop)
                {
                    ++index;
                    if (index > count)
                    {
                        index = 0;
                    }
                }
                else if (animType == AnimationType.Reverce)
                {
                    --index;
                    if (index < 0)
                    {
                        index = 0;
                    }
                }
                else if (animType == AnimationType.ReverceLoop)
                {
                    --index;
                    if (index < 0)
                    {
                        index = count;
                    }
                }
            }

            // calculate where to start reading the texture, index is the frame number.
            // if index == 2 we need the source area to start at the third frame of the image
            sourceArea.X = index * sourceArea.Width;

            // draw the image to the screen.
            _spriteBatch.Draw(texture, targetArea, sourceArea, color);
        }
    }
}
