/*
 * Holds a single success flag, read from and written back to a one-key JSON object through
 * Deserialize, DeserializeJson and Serialize.
 */
using Boomlagoon.JSON;

public class DuelCreateResponse : RequestDecoder<DuelCreateResponse> {

    public bool success;

    public DuelCreateResponse() { }

    public static DuelCreateResponse Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static DuelCreateResponse DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        DuelCreateResponse result = new DuelCreateResponse();
        // GetBoolean supplies the flag; a null source skips this step and the method returns null.
        result.success = source.GetBoolean("success");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("success", success); 
        return result;
    }
}
