/// <summary>
/// No-op reporter that accepts Init, Write and Shutdown and discards everything.
/// </summary>
internal class EmptyStatisticCollector : AbstractStatisticReporter
{
    public override void Write(GameUpdate gameUpdate)
    {
    }

    public override void Init()
    {
    }

    public override void Shutdown()
    {
    }
}
