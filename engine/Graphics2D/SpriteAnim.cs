using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObneVio.Graphics2D
{
    /// <summary>
    /// Controls animations one frame after the other.
    /// Each frame must have the same width and height.
    /// Frames must be in the texture ordored from left to right.
    /// It's an advanced version of Sprite class. It can draw
    /// simple images too
    /// </summary>
    public class SpriteAnim : Sprite
    {
        // animation options
        public int Index
        {
            get { return index; }
            set
            {
                index = value;

                // Clamps to the frames 0..count. count is the last frame index, so index == count
                // shows the last frame.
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
        public AnimationStatus AnimationStatus
        {
            get { return animStatus; }
            set
            {
                animStatus = value;

                // Setting Play through this property restarts the animation the same way Play()
                // does, even from Pause.
                if (animStatus == AnimationStatus.Play)
                {
                    if (animType == AnimationType.Forware || animType == AnimationType.ForwareLoop)
                    {
                        index = 0;
                    }
                    else if (animType == AnimationType.Reverce || animType == AnimationType.ReverceLoop)
                    {
                        index = count;
                    }
                }
            }
        }

        private int index; // frame in use
        /// <summary>
        /// Holds the last frame index, one less than the number of frames. A 256 px wide texture
        /// with 64 px frames gives 3. A 250 px one gives 2, and its leftover pixels are never
        /// shown. A zero frame width throws DivideByZeroException in the constructor.
        /// </summary>
        private int count; // number of frames in this animation texture
        /// <summary>
        /// Seconds gathered since the last frame step; this only grows while playing.
        /// </summary>
        private float currentTimeStep; // to control the animation
        private AnimationStatus animStatus = AnimationStatus.Stop;
        private AnimationType animType = AnimationType.ForwareLoop;
        private float targetTimeStep = 1.0f / 30.0f; // 30 fps is the default anim velocity

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_spritesManager">Can't be null.</param>
        /// <param name="_spriteName">Must be unique. Can't be empty or null.</param>
        /// <param name="_textureName">Can't be empty or null.</param>
        /// <param name="_sourceArea">Width and Height can't be zero.</param>
        /// <param name="_position">Sets the middle position of the sprite.</param>
        public SpriteAnim(SpritesManager _spritesManager, string _spriteName, string _textureName, Rectangle _sourceArea, Vector2 _position)
            : base(_spritesManager, _spriteName, _textureName, _position)
        {
            // Everything is sized to one frame rather than the whole texture, so a 64x64 frame
            // gives origen (32,32).
            sourceArea = _sourceArea;
            targetArea = sourceArea;
            // because the position is the middle of the sprite we need to set the origen
            // to the middle of the sprite.
            origen.X = targetArea.Width / 2;
            origen.Y = targetArea.Height / 2;

            // The corner is derived from the centre: position (100,100) with origen (32,32) puts
            // targetArea at (68,68).
            position = _position;
            // calculate the top left position of the sprite on the screen now we know the center position
            targetArea.X = (int)(position.X - origen.X);
            targetArea.Y = (int)(position.Y - origen.Y);

            // number of images in the texture
            count = (texture.Bounds.Width / sourceArea.Width) - 1;

            // default options
            animStatus = AnimationStatus.Stop;
            // This overrides the ForwareLoop field default, so a new sprite plays once forward and
            // then stops.
            animType = AnimationType.Forware;
        }

        /// <summary>
        /// Draw the Sprite on screen
        /// </summary>
        /// <param name="_timeStep">Time step with which is compensate the fps.</param>
        /// <param name="_spriteBatch">All sprites are drawn in this SpriteBatch. Can't be null.</param>
        internal override void Draw(float _timeStep, SpriteBatch _spriteBatch)
        {

            // sourceArea.X is rebuilt from index below on every call, so frames must sit in one
            // row starting at x 0. Index 2 with 64 px frames reads from x 128.
            if (animStatus == AnimationStatus.Play)
            {
                currentTimeStep += _timeStep;
            }

            // Outside Play the sum doesn't grow, so a step here can only happen if TargetTimeStep
            // was lowered below the kept remainder.
            if (currentTimeStep >= targetTimeStep)
            {
                // Resetting to zero drops the excess, so at most one frame advances per Draw. With
                // a 1/30 s target and 0.05 s steps the animation runs at 20 fps, not 30.
                currentTimeStep = 0.0f;

                if (animType == AnimationType.Forware)
                {
                    ++index;
                    if (index > count)
                    {
                        // Forware ends on the last frame and leaves it showing.
                        index = count;
                        animStatus = AnimationStatus.Stop;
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
                        // Reverce ends on the first frame and leaves it showing.
                        index = 0;
                        animStatus = AnimationStatus.Stop;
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

            // draw the sprite to the screen.
            // If your wonder where the heck is the Origen property use please read more
            // about SpriteBatch.Draw:
            // http://msdn.microsoft.com/en-us/library/bb196957.aspx
            _spriteBatch.Draw(texture, position, sourceArea, color, rotation, origen, scale, spriteEffects, layerDepth);
        }

        /// <summary>
        /// Start an SpriteAnim animation.
        /// </summary>
        public void Play()
        {
            // Play always restarts from the first or the last frame. currentTimeStep keeps its
            // remainder, so the first step can come early.
            animStatus = AnimationStatus.Play;

            if (animType == AnimationType.Forware || animType == AnimationType.ForwareLoop)
            {
                index = 0;
            }
            else if (animType == AnimationType.Reverce || animType == AnimationType.ReverceLoop)
            {
                index = count;
            }
        }

        /// <summary>
        /// Pause the Animation at the current frame.
        /// </summary>
        public void Pause()
        {
            // Draw treats Pause and Stop alike, and neither changes index. Calling Play afterwards
            // restarts the animation rather than resuming it.
            animStatus = AnimationStatus.Pause;
        }

        /// <summary>
        /// Stop the Animation.
        /// </summary>
        public void Stop()
        {
            animStatus = AnimationStatus.Stop;
        }
    }
}
