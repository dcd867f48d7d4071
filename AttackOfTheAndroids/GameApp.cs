/*
 * Builds the game application by registering its stages with the stage manager in a fixed order:
 * input and sound services first, then the image, sprite and particle loaders, thirteen background
 * stages, the menu and game screens, and finally the info stage. Stages are fetched by name, so
 * each loader's name must stay as the code that looks it up expects. After registration, the input
 * and sound managers owned by their stages are handed to the shared globals object, and then the
 * base constructor logic runs.
 */
#region Using Statements
using ObneVio;
using ObneVio.Stages;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace GameApp
{
    public class GameApp : ObneVio.Application.Application
    {
        public GameApp()
        {
            // The content manager's root folder is Game_Content, and the stage folder paths below
            // also begin with Game_Content.
            contentManager = new ContentManager(Services, "Game_Content");
        }

        protected override void OnConstructor()
        {
            // Kept in a local so its manager references can be filled in once the input and sound
            // stages exist.
            GameGlobals gameGlobals = new GameGlobals(this, true);
            stagesManager.AddStage(gameGlobals);
            stagesManager.AddStage(new InputsStage(this, true));
            stagesManager.AddStage(new SoundsStage(this, true, "SoundsStage", @"Game_Content\Sounds"));

            // Add to game components
            Components.Add(new GamerServicesComponent(this));


            // Each sprite stage gets its own name and content folder, so other stages can fetch it
            // by that name.
            stagesManager.AddStage(new SpritesStage(this, true, "TilesImagesStage", @"Game_Content\Levels\Images"));
            stagesManager.AddStage(new SpritesStage(this, true, "GadgetsImagesStages", @"Game_Content\Gadgets\Images"));
            stagesManager.AddStage(new SpritesStage(this, true, "HappyFaceImagesStages", @"Game_Content\HappyFace\Images"));
            stagesManager.AddStage(new OverlayStage(this, true));


            // The background stages pass false, as do the screen stages below, while the loader
            // and service stages pass true.
            stagesManager.AddStage(new BackgroundStage00(this, false));
            stagesManager.AddStage(new BackgroundStage01(this, false));
            stagesManager.AddStage(new BackgroundStage02(this, false));
            stagesManager.AddStage(new BackgroundStage03(this, false));
            stagesManager.AddStage(new BackgroundStage04(this, false));
            stagesManager.AddStage(new BackgroundStage05(this, false));
            stagesManager.AddStage(new BackgroundStage06(this, false));
            stagesManager.AddStage(new BackgroundStage07(this, false));
            stagesManager.AddStage(new BackgroundStage08(this, false));
            stagesManager.AddStage(new BackgroundStage09(this, false));
            stagesManager.AddStage(new BackgroundStage10(this, false));
            stagesManager.AddStage(new BackgroundStage11(this, false));
            stagesManager.AddStage(new BackgroundStage12(this, false));
            stagesManager.AddStage(new ImagesStage(this, true, "BackgroundsImagesStage", @"Game_Content\BackgroundsStages\Images"));


            stagesManager.AddStage(new ParticlesStage(this, true, "ParticlesStage"));
            // Uses the same folder as the tiles sprite stage, but as an images stage under a
            // different name.
            stagesManager.AddStage(new ImagesStage(this, true, "OverlayImagesStage", @"Game_Content\Levels\Images"));
            
            stagesManager.AddStage(new Start(this, true));
            stagesManager.AddStage(new ObneVioLogo(this, false));
            stagesManager.AddStage(new AttackOfTheAndroids(this, false));
            stagesManager.AddStage(new MainMenu(this, false));
            stagesManager.AddStage(new Achievements(this, false));
            stagesManager.AddStage(new AreYouSure(this, false));
            stagesManager.AddStage(new Audio(this, false));
            stagesManager.AddStage(new Controls(this, false));
            stagesManager.AddStage(new Credits(this, false));
            stagesManager.AddStage(new Help(this, false));
            stagesManager.AddStage(new HelpOptions(this, false));
            stagesManager.AddStage(new Leaderboards(this, false));
            stagesManager.AddStage(new LoadGame(this, false));
            stagesManager.AddStage(new Pause(this, false));
            stagesManager.AddStage(new LevelDone(this, false));
            stagesManager.AddStage(new GameOver(this, false));
            stagesManager.AddStage(new BuyNow(this, false));
            stagesManager.AddStage(new ComicBook(this, false));
            stagesManager.AddStage(new SpritesStage(this, true, "SpritesMenusStage", @"Game_Content\MenusStage\Sprites"));
            stagesManager.AddStage(new ImagesStage(this, true, "ImagesMenusStage", @"Game_Content\MenusStage\Images"));
            // The last argument is the name of the input stage registered above.
            stagesManager.AddStage(new ControlsStage(this, true, "ControlsMenusStage", "InputsStage"));

            // Add this line as the last loaded stage
            stagesManager.AddStage(new InfoStage(this, true));



            // These casts assume stages with these names exist and have these types, so renaming a
            // stage or changing its type breaks this wiring.
            gameGlobals.InputsManager = ((InputsStage)stagesManager.GetStage("InputsStage")).InputsManager;

            gameGlobals.SoundsManager = ((SoundsStage)stagesManager.GetStage("SoundsStage")).SoundsManager;

            // Runs only after every stage is added and the globals are wired.
            base.OnConstructor();
        }
    }
}
