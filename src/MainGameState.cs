using NordeTix.Logic;

namespace NordeTix
{
    /// <summary>
    /// The match: MainLogicController plays it, MainUiController shows it.
    /// </summary>
    public class MainGameState : GameState
    {
    }
}
