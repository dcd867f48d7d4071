using ObneVio.Inputs;
using ObneVio.Sounds;

namespace GameApp
{
    /// <summary>
    /// Holds what the game's screens share: the inputs and the sounds.
    /// </summary>
    public class GameGlobals : GameScreen
    {
        /// <summary>
        /// Both stay null until GameApp.OnConstructor copies them from the InputsStage and
        /// SoundsStage.
        /// </summary>
        public InputsManager InputsManager { get; set; }
        public SoundsManager SoundsManager { get; set; }

        public GameGlobals(ObneVio.Application.Application _application, bool _enabled) : base(_application, _enabled) { }
    }
}
