/// <summary>
/// Changed only through GameManager.SetGameState. The game starts at GameTitle.
/// </summary>
public enum GameState
{
    GameTitle,
    Starting,
    Intro,
    Playing,
    Paused
}
