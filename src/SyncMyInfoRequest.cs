/*
 * Sends the player's profile to "integration/syncMyInfo" as five JSON keys: name, photo, gender,
 * age and language. DeserializeJson returns null for a null object and otherwise reads each key,
 * narrowing age from long to int. SerializeJson writes the same keys back.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class SyncMyInfoRequest : AbstractRequest
{

    public string name;

    public string photo;

    public string gender;

    public int age;

    public string lang;

    public SyncMyInfoRequest()
    {
    }


    /// <summary>
    /// Values are stored as given; nothing is checked or trimmed here.
    /// </summary>
    public SyncMyInfoRequest(string name, string photo, string gender, int age, string lang)
    {
        this.name = name;
        this.photo = photo;
        this.gender = gender;
        this.age = age;
        this.lang = lang;
    }


    public static SyncMyInfoRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static SyncMyInfoRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        return new SyncMyInfoRequest
        {
            name = source.GetString("name"),
            photo = source.GetString("photo"),
            gender = source.GetString("gender"),
            age = (int)source.GetLong("age"),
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
                "name", name
            }, 
            {
                "photo", photo
            }, 
            {
                "gender", gender
            }, 
            {
                "age", age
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
            // This is only the relative path; the body from Serialize holds the five profile
            // fields.
            return "integration/syncMyInfo";
        }
    }
}
