/// <summary>
/// Commands passed to GameLoop.ExecuteCommand, typed by name at the console.
/// </summary>
public enum GameCommand
{
    ShowIntro,
    ShowSetup,
    EnterCabin,
    StartGame,
    Pause,
    Resume,
    SwitchLevel,
    Die,
    Revive,
    EndGame
}
