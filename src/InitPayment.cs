/*
 * Body for the "payment" call, with a type, a source and a language code serialized as three JSON
 * keys and read back the same way. The source constructor fills lang from Localization.language
 * and leaves type null. A null JSON object deserializes to null.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class InitPayment : AbstractRequest
{
    public string type;

    public string source;

    public string lang;

    public InitPayment()
    {
    }


    public InitPayment(string source)
    {
        this.source = source;
        // The language is captured once here, so a later language change does not update this
        // request.
        this.lang = Localization.language;
    }


    public static InitPayment Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static InitPayment DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        return new InitPayment
        {
            type = source.GetString("type"),
            source = source.GetString("source"),
            lang = source.GetString("lang")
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
                "type", type
            }, 
            {
                "source", source
            }, 
            {
                "lang", lang
            }
        };
    }


    public override string url
    {
        get
        {
            return "payment";
        }
    }
}
