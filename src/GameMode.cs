/// <summary>
/// The play scene's "gameMode" parameter.
/// </summary>
public static class GameMode
{
    public const int MODE_NORMAL = 0;
    public const int MODE_DAILY_PUZZLE = 1;
    public const int BASIC_TUTORIAL = 2;
}
