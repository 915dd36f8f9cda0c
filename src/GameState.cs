/// <summary>
/// The game's phases, from title screen through setup, cabin and play to game over.
/// </summary>
public enum GameState
{
    TitleScreen,
    Setup,
    Intro,
    Cabin,
    Started,
    Paused,
    Died,
    GameOver
}
