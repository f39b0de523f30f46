/// <summary>
/// Request bound to the "save/info" endpoint whose body is an empty JSON object.
/// </summary>
public class SaveInfoRequest : AbstractRequest
{
    public override string url
    {
        get
        {
            return "save/info";
        }
    }

    public override string Serialize()
    {
        return "{}";
    }
}
