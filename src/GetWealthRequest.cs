/*
 * Empty-bodied request to "wealth/info", so all its meaning is in the url. DeserializeJson returns
 * a fresh instance for any non-null object and null for null.
 */
using Boomlagoon.JSON;

public class GetWealthRequest : AbstractRequest
{

    public GetWealthRequest()
    {
    }


    public static GetWealthRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static GetWealthRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        return new GetWealthRequest();
    }


    public override string Serialize()
    {
        return SerializeJson().ToString();
    }


    public JsonObject SerializeJson()
    {
        return new JsonObject();
    }

    public override string url
    {
        get
        {
            return "wealth/info";
        }
    }
}
