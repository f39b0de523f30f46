/*
 * Describes one saved-game entry: a description, a save hash, a creation value and a format
 * number, converted to and from a four-key JSON object. createdAt is read as a full long, while
 * format is narrowed from long to int. ToString lays out the same four fields on one line for
 * logs.
 */
using Boomlagoon.JSON;

public class SaveLogInfo : RequestDecoder<SaveLogInfo>
{
    public string description;

    public string saveHash;

    public long createdAt;

    public int format;


    public SaveLogInfo()
    {
    }


    public static SaveLogInfo Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static SaveLogInfo DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        return new SaveLogInfo
        {
            description = source.GetString("description"),
            saveHash = source.GetString("saveHash"),
            createdAt = source.GetLong("createdAt"),
            format = (int)source.GetLong("format")
        };
    }


    public override string Serialize()
    {
        return SerializeJson().ToString();
    }


    public JsonObject SerializeJson()
    {
        return new JsonObject
        {
            {
                "description", description
            },
            {
                "saveHash", saveHash
            },
            {
                "createdAt", createdAt
            },
            {
                "format", format
            }
        };
    }


    public override string ToString()
    {
        // Fields appear in declaration order, and null strings show as empty text because
        // string.Format prints null arguments that way.
        return string.Format("Description: {0}, SaveHash: {1}, CreatedAt: {2}, Format: {3}", description, saveHash,
            createdAt, format);
    }
}
