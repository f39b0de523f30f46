/*
 * Pairs a local and a remote save hash, both plain strings, read from and written to a two-key
 * JSON object, with a one-line ToString that shows both.
 */
using Boomlagoon.JSON;

public class SaveProgressState : RequestDecoder<SaveProgressState> {

    public string localSaveHash;

    public string remoteSaveHash;

    public SaveProgressState() { }

    public static SaveProgressState Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static SaveProgressState DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        SaveProgressState result = new SaveProgressState();
        // Neither hash is checked or compared here; each field takes whatever GetString returns
        // for its key.
        result.localSaveHash = source.GetString("localSaveHash");
        result.remoteSaveHash = source.GetString("remoteSaveHash");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("localSaveHash", localSaveHash); 
        result.Add("remoteSaveHash", remoteSaveHash); 
        return result;
    }


    public override string ToString()
    {
        return string.Format("LocalSaveHash: {0}, RemoteSaveHash: {1}", localSaveHash, remoteSaveHash);
    }
}
