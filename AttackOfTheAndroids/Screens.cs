// Stand-ins for the game's screens. Nothing here tells what they show or how one leads to the next,
// so each is a plain stage named after its class, with the enabled flag GameApp gives it and nothing of its own.
using System;
using System.Collections.Generic;
using ObneVio.Stages;

namespace GameApp
{
    /// <summary>
    /// A stage named after its class that does nothing of its own.
    /// </summary>
    public abstract class GameScreen : Stage
    {
        /// <summary>
        /// The name is the runtime class name, so each screen class below registers under its own
        /// name, for example MainMenu as "MainMenu". AddStage rejects a repeated name, so only one
        /// instance of each screen class can be added to a manager.
        /// </summary>
        public override string Name { get { return GetType().Name; } }
        /// <summary>
        /// Reads and writes Stage's field with no side effect. StagesManager checks it only before
        /// Update, BeginDraw, Draw and EndDraw, so a disabled screen still gets Initialize,
        /// LoadContent, BeginRun and the activation calls.
        /// </summary>
        public override bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// The Stage constructor runs first and stores the application and the info list. Only then
        /// is the flag copied, so a screen built with false is skipped by the update and draw
        /// passes from its first frame until Enabled is set.
        /// </summary>
        protected GameScreen(ObneVio.Application.Application _application, bool _enabled) : base(_application)
        {
            enabled = _enabled;
        }

        /// <summary>
        /// Every lifecycle method is an empty override, so each concrete screen compiles with no
        /// code of its own. A subclass that overrides one receives the call in the order
        /// StagesManager forwards it.
        /// </summary>
        public override void Initialize() { }
        public override void Dispose() { }
        public override void LoadContent() { }
        public override void UnloadContent() { }
        public override void BeginRun() { }
        public override void Update(float _time) { }
        public override void EndRun() { }
        public override void BeginDraw() { }
        public override void Draw(float _time) { }
        public override void EndDraw() { }
        public override void OnActivated(object _sender, EventArgs _args) { }
        public override void OnDeactivated(object _sender, EventArgs _args) { }
        public override void ShowMissingRequirementMessage(Exception _exception) { }
        /// <summary>
        /// The same list is reused on every call: it is cleared and refilled with the name. For
        /// Pause the result is a single "Pause" entry, and a list kept from an earlier call changes
        /// when Info runs again.
        /// </summary>
        public override List<string> Info()
        {
            info.Clear();
            info.Add(Name);
            return info;
        }
    }

    /// <summary>
    /// Each class below only passes the application and the enabled flag through, so their class
    /// names are all that tells them apart as stages.
    /// </summary>
    public class OverlayStage : GameScreen { public OverlayStage(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    /// <summary>
    /// The numbered background classes give thirteen distinct names, BackgroundStage00 through
    /// BackgroundStage12, so all of them can sit in one StagesManager and each can be switched on
    /// or off separately.
    /// </summary>
    public class BackgroundStage00 : GameScreen { public BackgroundStage00(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class BackgroundStage01 : GameScreen { public BackgroundStage01(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class BackgroundStage02 : GameScreen { public BackgroundStage02(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class BackgroundStage03 : GameScreen { public BackgroundStage03(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class BackgroundStage04 : GameScreen { public BackgroundStage04(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class BackgroundStage05 : GameScreen { public BackgroundStage05(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class BackgroundStage06 : GameScreen { public BackgroundStage06(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class BackgroundStage07 : GameScreen { public BackgroundStage07(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class BackgroundStage08 : GameScreen { public BackgroundStage08(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class BackgroundStage09 : GameScreen { public BackgroundStage09(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class BackgroundStage10 : GameScreen { public BackgroundStage10(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class BackgroundStage11 : GameScreen { public BackgroundStage11(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class BackgroundStage12 : GameScreen { public BackgroundStage12(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    /// <summary>
    /// StagesManager walks stages in the order they were added, so the order in which these screens
    /// are added decides which one updates and draws first in a frame.
    /// </summary>
    public class Start : GameScreen { public Start(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class ObneVioLogo : GameScreen { public ObneVioLogo(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    /// <summary>
    /// Its stage name is "AttackOfTheAndroids", without the GameApp namespace, because Type.Name
    /// leaves out the namespace. A class of the same name in another namespace would therefore
    /// clash with it in StagesManager.
    /// </summary>
    public class AttackOfTheAndroids : GameScreen { public AttackOfTheAndroids(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class MainMenu : GameScreen { public MainMenu(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class Achievements : GameScreen { public Achievements(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class AreYouSure : GameScreen { public AreYouSure(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class Audio : GameScreen { public Audio(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class Controls : GameScreen { public Controls(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class Credits : GameScreen { public Credits(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class Help : GameScreen { public Help(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class HelpOptions : GameScreen { public HelpOptions(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class Leaderboards : GameScreen { public Leaderboards(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class LoadGame : GameScreen { public LoadGame(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    /// <summary>
    /// Nothing in GameScreen switches other screens off, so enabling this one leaves every other
    /// enabled screen running as well.
    /// </summary>
    public class Pause : GameScreen { public Pause(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class LevelDone : GameScreen { public LevelDone(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class GameOver : GameScreen { public GameOver(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    public class BuyNow : GameScreen { public BuyNow(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
    /// <summary>
    /// Its Info listing shows only "ComicBook".
    /// </summary>
    public class ComicBook : GameScreen { public ComicBook(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { } }
}
