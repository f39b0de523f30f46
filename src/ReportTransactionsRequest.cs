/*
 * Request whose url is "wealth" and whose JSON form is always an empty object. Neither constructor
 * stores anything, so the transactions list passed in is ignored. Deserialize only separates a
 * null parse result from any other input.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class ReportTransactionsRequest : AbstractRequest
{
    public ReportTransactionsRequest()
    {
    }

    public ReportTransactionsRequest(List<AbstractRequest> transactions)
    {
    }

    public static ReportTransactionsRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static ReportTransactionsRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        // Any non-null object, whatever fields it has, gives a fresh request with no data.
        return new ReportTransactionsRequest();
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
        get { return "wealth"; }
    }
}
