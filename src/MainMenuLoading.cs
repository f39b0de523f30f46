/// <summary>
/// Event with no fields, recorded by StatisticCollector.MainMenuLoading under the name "loading".
/// </summary>
public class MainMenuLoading : GameStat 
{
    public MainMenuLoading() : base("loading")
    {
    }
}
