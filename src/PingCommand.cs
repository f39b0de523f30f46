/// <summary>
/// Base for commands whose virtual DoCommand does nothing unless overridden.
/// </summary>
public abstract class PingCommand
{
    public virtual void DoCommand()
    {
    }
}
