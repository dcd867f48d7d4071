using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObneVio.Graphics2D
{
    /// <summary>
    /// Generate a new image that can be scale and rotate.
    /// If you want create animation images use the derived class ImageAnim.
    /// If you want that all instances of this image share the same texture 
    /// you must use the ImagesManager.GetTexture() method to load the texture. 
    /// </summary>
    public class Image
    {
        protected ImagesManager imagesManager;
        protected Rectangle sourceArea;
        protected Rectangle targetArea;
        protected Texture2D texture;

        protected string imageName = "";
        protected Vector2 origen = Vector2.Zero;
        protected Vector2 position = Vector2.Zero;
        protected string textureName = "";
        protected Color color = Color.White;

        /// <summary>
        /// An image gets its name in the constructor, individual images nedd to have got an unique name 
        /// within ImagesManager class.
        /// </summary>
        public string Name
        {
            get { return imageName; }
        }
        /// <summary>
        /// Defines a subarea of the texture, so it's possible to select only one image from the texture.
        /// </summary>
        public Rectangle SourceArea
        {
            get { return sourceArea; }
            // Changing the source leaves targetArea, origen and position as they are, so a source
            // of a different size is stretched into the old target.
            set { sourceArea = value; }
        }
        /// <summary>
        /// Defines the target area where the image will be draw.
        /// </summary>
        public Rectangle TargetArea
        {
            get { return targetArea; }
            set
            {
                targetArea = value;
                // because position is the middle of the image we need to set the origen
                // to the middle of the image.
                // If that were false, all rotations and scaling of the image would be done from
                // top left corner instead of the middle
                origen.X = targetArea.Width / 2;
                origen.Y = targetArea.Height / 2;

                // Integer halving drops the odd pixel: a rectangle at (10,20) sized 33x40 gives
                // origen (16,20) and position (26,40).
                position.X = targetArea.X + origen.X;
                position.Y = targetArea.Y + origen.Y;
            }
        }
        /// <summary>
        /// Middle position of the image, we use the middle position instead of top left because we can 
        /// easly scale and rotate the image. If you need to draw a picture over a map, create the image with
        /// the width and height you need. Set the Position property to the middle value of the image and voillá.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set
            {
                position = value;
                // Only the corner moves; width, height and origen stay, so setting Position never
                // resizes the image. The cast truncates toward zero: 10.7 - 16 = -5.3 becomes -5,
                // while 20.7 - 16 = 4.7 becomes 4.
                targetArea.X = (int)(position.X - origen.X);
                targetArea.Y = (int)(position.Y - origen.Y);
            }
        }
        /// <summary>
        /// X poistion of the image.
        /// </summary>
        public float PositionX
        {
            get { return position.X; }
            set
            {
                position.X = value;
                // Same rule as Position, for the X axis only.
                targetArea.X = (int)(position.X - origen.X);
            }
        }
        /// <summary>
        /// Y position of the image.
        /// </summary>
        public float PositionY
        {
            get { return position.Y; }
            set
            {
                position.Y = value;
                targetArea.Y = (int)(position.Y - origen.Y);
            }
        }
        /// <summary>
        /// Rotation and Scaling will be done from the middle of the image instead of top left.
        /// </summary>
        public Vector2 Origen
        {
            get { return origen; }
        }
        /// <summary>
        /// An image gets its name in the constructor, individual textures can be shared between different images.
        /// </summary>
        public string TextureName
        {
            get { return textureName; }
        }
        /// <summary>
        /// Texture draw on screen.
        /// </summary>
        public Texture2D Texture
        {
            get { return texture; }
        }
        /// <summary>
        /// Color of the image.
        /// </summary>
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// Constructor that has a unique name and texture.
        /// </summary>
        /// <param name="_imagesManager">Can't be null.</param>
        /// <param name="_imageName">Must be unique. If the name was already used the instance is set to the default image 
        /// that was created in the ImagesManager constructor. Can't be empty or null.</param>
        /// <param name="_textureName">A texture can be shared between different images. Can't be empty or null.</param>
        public Image(ImagesManager _imagesManager, string _imageName, string _textureName)
        {
            // Only the manager is checked here; both names go on unchecked to LoadContent and
            // AddImage.
            if (_imagesManager == null)
            {
                throw new System.ArgumentNullException("_imagesManager = null");
            }
            imagesManager = _imagesManager;

            imageName = _imageName;

            textureName = _textureName;

            // LoadContent has to run before the next step reads texture.Bounds, because texture is
            // still null until then.
            LoadContent();

            // the sourceArea is from inside the image (0,0) to (width,height)
            // we need image so the complete image fits in sourceArea
            sourceArea = texture.Bounds;

            // the complete image will be drawn on targetArea
            targetArea = sourceArea;

            // we set origen to the middle of the image
            origen.X = targetArea.Width / 2;
            origen.Y = targetArea.Height / 2;

            // Bounds starts at (0,0), so a 64x32 texture gives origen (32,16) and position
            // (32,16).
            position.X = targetArea.X + origen.X;
            position.Y = targetArea.Y + origen.Y;

            // add the image into the manager.
            imagesManager.AddImage(this);
        }
        /// <summary>
        /// Constructor that has a unique name and texture.
        /// </summary>
        /// <param name="_imagesManager">Can't be null.</param>
        /// <param name="_imageName">Must be unique. If the name was already used the instance is set to the default image 
        /// that was created in the ImagesManager constructor. Can't be empty or null.</param>
        /// <param name="_targetArea">Sets the location and the drawing area. It's not optional, but you can set the height 
        /// and the width to 0. If you do this, the image won't be draw on screen.</param>
        /// <param name="_textureName">A texture can be shared between different images. Can't be empty or null.</param>
        public Image(ImagesManager _imagesManager, string _imageName, Rectangle _targetArea, string _textureName)
        {
            if (_imagesManager == null)
            {
                throw new System.ArgumentNullException("_imagesManager = null");
            }
            imagesManager = _imagesManager;

            imageName = _imageName;

            textureName = _textureName;

            LoadContent();

            // the sourceArea is from inside the image (0,0) to (width,height)
            // we need image so the complete image fits in sourceArea
            sourceArea = texture.Bounds;

            // the complete image will be drawn on newTargetArea
            targetArea = _targetArea;

            // we set origen to the middle of the image
            origen.X = targetArea.Width / 2;
            origen.Y = targetArea.Height / 2;

            // sourceArea still covers the whole texture, so the texture is stretched into
            // _targetArea. A 0x0 target gives origen (0,0) and a position equal to its corner.
            position.X = targetArea.X + origen.X;
            position.Y = targetArea.Y + origen.Y;

            // add the image into the manager.
            imagesManager.AddImage(this);
        }
        /// <summary>
        /// Constructor that has a unique name and texture.
        /// </summary>
        /// <param name="_imagesManager">Can't be null.</param>
        /// <param name="_imageName">Must be unique. If the name was already used the instance is set to the default image 
        /// that was created in the ImagesManager constructor. Can't be empty or null.</param>
        /// <param name="_sourceArea">This area is the selected part of the texture that will be drawn. It's not optional, but
        /// you can set the height and the width to 0. If you do this, the image won't be draw on screen.</param>
        /// <param name="_targetArea">Sets the location and the drawing area. It's not optional, but you can set the height 
        /// and the width to 0.</param>
        /// <param name="_textureName">A texture can be shared between different images. Can't be empty or null.</param>
        public Image(ImagesManager _imagesManager, string _imageName, Rectangle _sourceArea, Rectangle _targetArea, string _textureName)
        {
            if (_imagesManager == null)
            {
                throw new System.ArgumentNullException("_imagesManager = null");
            }
            imagesManager = _imagesManager;

            imageName = _imageName;

            textureName = _textureName;

            // The texture is loaded even though the caller supplies sourceArea. That rectangle is
            // not checked against the texture size.
            LoadContent();

            // the sourceArea is the selected part of the texture
            sourceArea = _sourceArea;

            // the complete image will be drawn on newTargetArea
            targetArea = _targetArea;

            // we set origen to the middle of the image
            origen.X = targetArea.Width / 2;
            origen.Y = targetArea.Height / 2;

            position.X = targetArea.X + origen.X;
            position.Y = targetArea.Y + origen.Y;

            // add the image into the manager.
            imagesManager.AddImage(this);
        }

        /// <summary>
        /// If an image is previously added in the ImagesManager class, it but never was draw because 
        /// it wasn't between the smallest and biggest layers of ImagesManager but now is between them.
        /// To redraw it, you must add it to the draw queue again.
        /// </summary>
        public void AddToDraw()
        {
            imagesManager.AddToDraw(this);
        }
        internal void LoadContent()
        {
            // textureName must already be set when this runs; every constructor assigns it first.
            texture = imagesManager.contentManager.Load<Texture2D>(textureName);
        }
        internal void UnloadContent()
        {
            // From here on, Draw has no texture until LoadContent runs again.
            texture = null;
        }
        internal virtual void Draw(float _timeStep, SpriteBatch _spriteBatch)
        {
            // This overload stretches sourceArea to fill targetArea; origen and _timeStep play no
            // part here.
            _spriteBatch.Draw(texture, targetArea, sourceArea, color);
        }
    }
}
