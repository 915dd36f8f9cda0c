/// <summary>
/// The modes the game can be in, with None for no mode.
/// </summary>
public enum GameMode
{
    None,
    Intro,
    Running,
    Witch
}
