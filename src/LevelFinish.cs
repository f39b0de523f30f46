/// <summary>
/// Level-result event "level_finish" that stores the difficulty and finish state as enum names,
/// plus the time spent.
/// </summary>
internal class LevelFinish : GameStat
{
    public string finishState;
    public string difficulty;
    public float timeSpent;

    public LevelFinish(DifficultyLevel difficultyLevel, FinishState state, float timespent)
        : base("level_finish")
    {
        difficulty = difficultyLevel.ToString();
        finishState = state.ToString();
        timeSpent = timespent;
    }
}
