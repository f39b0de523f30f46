/// <summary>
/// Contract for statistic sinks that StatisticCollector initializes, writes GameUpdate batches to,
/// and shuts down.
/// </summary>
public abstract class AbstractStatisticReporter
{
    public abstract void Write(GameUpdate gameUpdate);

    public abstract void Init();

    public abstract void Shutdown();
}
