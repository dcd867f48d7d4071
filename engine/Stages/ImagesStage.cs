/*
 * Connects an ImagesManager to the stage lifecycle. The constructor creates a ContentManager
 * rooted at the given directory and hands it to a new ImagesManager. LoadContent, UnloadContent
 * and Draw then pass straight through to that manager, and Info reports its image count, each
 * image's name and how many images were drawn. SetContentRootDirectory changes where the shared
 * ContentManager looks for later loads.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObneVio.Graphics2D;

namespace ObneVio.Stages
{
    public class ImagesStage : Stage
    {

        #region Fields

        ImagesManager imagesManager     = null;                                 // Images are used in this Stage

        string name = "ImagesStage";

        ContentManager contentManager   = null;                                 // To load Images class "ContentManager" and not "ResourceContentManager" when the project is based in "ObneVio_Library_ContentPipeline"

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


        public ImagesManager ImagesManager
        {
            get
            {
                return imagesManager;
            }
        }
        #endregion


        #region Constructors and Destructors

        /// <summary>
        /// Takes enabled before name, unlike AvatarAnimsStage. The ContentManager is created first
        /// because the ImagesManager receives it in its constructor.
        /// </summary>
        public ImagesStage(Application.Application _application, bool _enabled, string _name, string _contentRootDirectory) : base(_application)
        {
            name    = _name;

            contentManager = new ContentManager(application.Services, _contentRootDirectory);
            imagesManager  = new ImagesManager(_application, contentManager);

            enabled = _enabled;
        }

        public override void Initialize()
        {
        }

        /// <summary>
        /// Disposes the ImagesManager before the ContentManager it was given, then nulls both. The
        /// null checks in LoadContent, UnloadContent and Draw then skip the manager.
        /// </summary>
        public override void Dispose()
        {
            if (imagesManager != null)
            {
                imagesManager.Dispose();
                imagesManager = null;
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
        /// Progress jumps straight to 100 percent once the manager's LoadContent returns. If there
        /// is no manager, the stage is still marked as loaded.
        /// </summary>
        public override void LoadContent()
        {
            if (imagesManager != null)
            {
                imagesManager.LoadContent();
            }


            contentLoaded           = true;
            contentLoadedPercentual = 100.0f;
        }

        public override void UnloadContent()
        {
            if (imagesManager != null)
            {
                imagesManager.UnloadContent();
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
        /// Only the manager draws. Update is empty, so this stage does not change images from frame
        /// to frame itself.
        /// </summary>
        public override void Draw(float _time)
        {
            if (imagesManager != null)
            {
                imagesManager.Draw(_time);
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
        /// Affects only loads made after this call, since the ImagesManager holds this same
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
        /// Passes the flag to ImagesManager.ClearImages unchanged; what the flag does is decided
        /// there.
        /// </summary>
        public void ClearImages(bool _contentToo)
        {
            imagesManager.ClearImages(_contentToo);
        }



        /// <summary>
        /// Builds the report in the inherited info list: the stage name, the image count, one line
        /// per image name in index order from 0, then the drawn count. For example, two images give
        /// five lines.
        /// </summary>
        public override System.Collections.Generic.List<string> Info()
        {
            info.Clear();

            info.Add(Name);

            info.Add("Images Loaded " + imagesManager.ImagesCount);

            for (int i = 0; i < imagesManager.ImagesCount; i++)
            {
                info.Add(imagesManager.GetImage(i).Name);
            }

            info.Add("Drawn Images " + imagesManager.DrawnImages);

            return info;
        }

        #endregion
    }
}
