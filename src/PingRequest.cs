/// <summary>
/// Request bound to the "ping" endpoint whose body is an empty JSON object.
/// </summary>
public class PingRequest : AbstractRequest
{
    public override string url
    {
        get
        {
            return "ping";
        }
    }

    public override string Serialize()
    {
        return "{}";
    }
}
