/*
 * Uploads a save to the save endpoint. It sends the save data string, a description, the hashes of
 * the current and last saves and a format number, each under a JSON key named after its field. The
 * class has only the parameterless constructor, so callers fill the public fields directly before
 * Serialize.
 */
using Boomlagoon.JSON;

public class SaveProgressRequest : AbstractRequest
{
    public string data;
    public string desc;
    public string currentSaveHash;
    public string lastSaveHash;
    public int format;

    public SaveProgressRequest() {}

    public static SaveProgressRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static SaveProgressRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        SaveProgressRequest result = new SaveProgressRequest();
        result.data = source.GetString("data");
        result.desc = source.GetString("desc");
        result.currentSaveHash = source.GetString("currentSaveHash");
        result.lastSaveHash = source.GetString("lastSaveHash");
        // format is narrowed from long to int; the other four keys are read as strings.
        result.format = (int) source.GetLong("format");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("data", data); 
        result.Add("desc", desc); 
        result.Add("currentSaveHash", currentSaveHash); 
        result.Add("lastSaveHash", lastSaveHash); 
        result.Add("format", format); 
        return result;
    }

    public override string url
    {
        get
        {
            return "save";
        }
    }
}
