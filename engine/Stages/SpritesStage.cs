/*
 * Connects a SpritesManager to the stage lifecycle. The constructor creates a ContentManager
 * rooted at the given directory and passes it to a new SpritesManager. LoadContent, UnloadContent
 * and Draw forward to that manager, and Info reports the sprite count, each sprite's name and the
 * number of sprites drawn. SetContentRootDirectory moves later loads of the shared ContentManager
 * to another folder.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObneVio.Graphics2D;

namespace ObneVio.Stages
{
    public class SpritesStage : Stage
    {

        #region Fields

        SpritesManager spritesManager = null;                                   // Sprites are used in this Stage

        string name = "SpritesStage";

        ContentManager contentManager = null;                                   // To load Sprites class "ContentManager" and not "ResourceContentManager" when the project is based in "ObneVio_Library_ContentPipeline"

        #endregion


        #region Properties

        public override string Name
        { get { return name; } }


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


        public SpritesManager SpritesManager
        {
            get
            {
                return spritesManager;
            }
        }

        #endregion


        #region Constructors and Destructors

        /// <summary>
        /// Takes enabled before name, as ImagesStage does. The ContentManager has to exist before
        /// the SpritesManager, which receives it.
        /// </summary>
        public SpritesStage(Application.Application _application, bool _enabled, string _name, string _contentRootDirectory) : base(_application)
        {
            name    = _name;

            enabled = _enabled;

            contentManager = new ContentManager(application.Services, _contentRootDirectory);
            spritesManager = new SpritesManager(_application, contentManager);
        }

        public override void Initialize()
        {
        }

        /// <summary>
        /// The SpritesManager is disposed before the ContentManager handed to it. Nulling both
        /// makes the guarded LoadContent, UnloadContent and Draw calls skip the manager afterwards.
        /// </summary>
        public override void Dispose()
        {
            if (spritesManager != null)
            {
                spritesManager.Dispose();
                spritesManager = null;
            }

            if (contentManager != null)
            {
                contentManager.Dispose();
                contentManager = null;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Reports complete loading as soon as the manager returns; progress has no intermediate
        /// values here.
        /// </summary>
        public override void LoadContent()
        {
            if (spritesManager != null)
            {
                spritesManager.LoadContent();
            }


            contentLoaded           = true;
            contentLoadedPercentual = 100.0f;
        }

        public override void UnloadContent()
        {
            if (spritesManager != null)
            {
                spritesManager.UnloadContent();
            }


            contentLoaded           = false;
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

        /// <summary>
        /// Drawing is delegated entirely to the manager. The stage's Update is empty, so sprites
        /// change only through code that uses SpritesManager.
        /// </summary>
        public override void Draw(float _time)
        {
            if (spritesManager != null)
            {
                spritesManager.Draw(_time);
            }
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
        /// Only loads made after this call use the new root, since the manager shares this
        /// ContentManager.
        /// </summary>
        public void SetContentRootDirectory(string _currentDirectory)
        {
            if (contentManager != null)
            {
                contentManager.RootDirectory = _currentDirectory;
            }
        }

        /// <summary>
        /// The flag is forwarded unchanged to SpritesManager.ClearSprites.
        /// </summary>
        public void ClearSprites(bool _contentToo)
        {
            spritesManager.ClearSprites(_contentToo);
        }



        /// <summary>
        /// Fills the inherited info list with the stage name, the sprite count, sprite names by
        /// index from 0, and the drawn count. For example, three sprites give six lines.
        /// </summary>
        public override System.Collections.Generic.List<string> Info()
        {
            info.Clear();

            info.Add(Name);

            info.Add("Sprites Loaded " + spritesManager.SpritesCount);

            for (int i = 0; i < spritesManager.SpritesCount; i++)
            {
                info.Add(spritesManager.GetSprite(i).Name);
            }

            info.Add("Drawn Sprites " + spritesManager.DrawnSprites);


            return info;
        }
        #endregion
    }
}
