/// <summary>
/// Panel-open event "panel_opened" whose url is overridden to GlobalSetup.StatisticsPath instead of
/// the base value.
/// </summary>
public class PanelOpened : GameStat 
{
    public string panel;

    public PanelOpened(string panel) : base(GameStateReportType.Init)
    {
        evnt = "panel_opened";
        this.panel = panel;
    }

    public override string url
    {
        get { return GlobalSetup.StatisticsPath; }
    }
}
