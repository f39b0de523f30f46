/// <summary>
/// Kind of a game-state statistics report; the GameStat subclasses are built with Init.
/// </summary>
public enum GameStateReportType
{
    Init
}
