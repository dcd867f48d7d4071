/*
 * Shades the border of the viewport that lies outside a centered safe area. LoadContent creates a
 * ResourceContentManager over the embedded resources, a SpriteBatch and a texture. Draw recomputes
 * the band sizes from the current viewport and SafeAreaFactor on every call and stretches that
 * texture over four translucent bands. Draw uses the SpriteBatch and the texture, so LoadContent
 * must run first; UnloadContent releases them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ObneVio.Stages
{
    /// <summary>
    /// This stage will draw translucent borders outside the screen safe area.
    /// </summary>    
    public class SafeAreaStage : Stage
    {

        #region Fields

        /// <summary>
        /// Fraction of each viewport dimension left outside the safe area, split evenly between
        /// opposite sides; 0.10 leaves 5% on each edge. The setter does not check the range.
        /// </summary>
        float safeAreaFactor = 0.10f;
        System.Collections.Generic.List<iInfoData> infoList = null;

        SpriteBatch spriteBatch = null;
        Texture2D texture = null;
        ResourceContentManager resourceContentManager = null;

        #endregion


        #region Properties

        public override string Name
        { get { return "SafeAreaStage"; } }


        public override bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }


        public float SafeAreaFactor
        {
            get
            {
                return safeAreaFactor;
            }
            set
            {
                safeAreaFactor = value;
            }
        }

        #endregion


        #region Constructors and Destructors

        public SafeAreaStage(Application.Application _application, bool _enabled) : base(_application)
        {

            enabled = _enabled;
            infoList = new System.Collections.Generic.List<iInfoData>(5);
        }

        public override void Initialize()
        {
        }

        public override void Dispose()
        {
            if (infoList != null)
            {
                infoList.Clear();
                infoList = null;
            }
        }

        #endregion


        #region Methods

        public override void LoadContent()
        {
            // The texture is read from the assembly's embedded resources rather than a content
            // directory, so this stage takes no root path.
            resourceContentManager = new ResourceContentManager(application.Services, Resource.ResourceManager);
            spriteBatch = new SpriteBatch(application.GraphicsDevice);
            texture = resourceContentManager.Load<Texture2D>("BlackBox_8x8_Xbox");


            contentLoaded = true;
            contentLoadedPercentual = 100.0f;
        }

        public override void UnloadContent()
        {
            // Disposing the ResourceContentManager also unloads the texture it loaded, which is
            // why the texture field is nulled along with the others.
            if (spriteBatch != null) spriteBatch.Dispose();
            if (resourceContentManager != null) resourceContentManager.Dispose();
            spriteBatch = null;
            texture = null;
            resourceContentManager = null;

            contentLoaded = false;
            contentLoadedPercentual = 0.0f;
        }

        public override void BeginRun()
        {
        }

        public override void Update(float _time)
        {
        }

        public override void EndRun()
        {
        }
 
        public override void BeginDraw()
        {
        }

        public override void Draw(float _time)
        {
            Viewport viewPort = application.GraphicsDevice.Viewport;

            // The factor is halved so each side gets half of it. With a 1280x720 viewport and
            // 0.10, the bands are 64 pixels wide on the left and right and 36 pixels tall at the
            // top and bottom. The int cast truncates any fraction.
            int widthSafeArea  = (int)(viewPort.Width  * safeAreaFactor / 2.0f);
            int heightSafeArea = (int)(viewPort.Height * safeAreaFactor / 2.0f);

            spriteBatch.Begin();


            // The white tint keeps the texture's colours, and the 0.35 alpha makes each band
            // partly see-through. Side bands span the full height and the top and bottom bands
            // span the full width, so the four corner squares are covered twice and come out
            // darker.
            spriteBatch.Draw(texture, new Rectangle(0, 0, widthSafeArea, viewPort.Height), new Color(1.0f, 1.0f, 1.0f, 0.35f));
            spriteBatch.Draw(texture, new Rectangle(viewPort.Width - widthSafeArea, 0, widthSafeArea, viewPort.Height), new Color(1.0f, 1.0f, 1.0f, 0.35f));

            spriteBatch.Draw(texture, new Rectangle(0, 0, viewPort.Width, heightSafeArea), new Color(1.0f, 1.0f, 1.0f, 0.35f));
            spriteBatch.Draw(texture, new Rectangle(0, viewPort.Height-heightSafeArea, viewPort.Width, heightSafeArea), new Color(1.0f, 1.0f, 1.0f, 0.35f));


            spriteBatch.End();
        }

        public override void EndDraw()
        {
        }

        public override void OnActivated(object _sender, EventArgs _args)
        {
        }
        public override void OnDeactivated(object _sender, EventArgs _args)
        {
        }

        public override void ShowMissingRequirementMessage(Exception _exception)
        {
        }

        /// <summary>
        /// Reports only the stage name, in the inherited info list.
        /// </summary>
        public override System.Collections.Generic.List<string> Info()
        {
            info.Clear();

            info.Add(Name);

            return info;
        }

        #endregion
    }
}
