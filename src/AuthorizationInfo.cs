/*
 * Holds a user id and a partner source string and converts them to and from a two-key JSON object.
 * It also maps the source string to a PartnerKind. Deserialize parses text and hands the object to
 * DeserializeJson, and Serialize goes the other way through SerializeJson.
 */
using System;
using Boomlagoon.JSON;

public class AuthorizationInfo : RequestDecoder<AuthorizationInfo>
{
    public string uid;

    public string source;

    public AuthorizationInfo()
    {
    }


    public AuthorizationInfo(string uid, string source)
    {
        this.uid = uid;
        this.source = source;
    }


    public static AuthorizationInfo Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static AuthorizationInfo DeserializeJson(JsonObject source)
    {
        // A null object gives a null result rather than an empty instance.
        if (source == null)
        {
            return null;
        }
        return new AuthorizationInfo
        {
            uid = source.GetString("uid"),
            source = source.GetString("source")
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
                "uid", uid
            }, 
            {
                "source", source
            }
        };
    }

    public PartnerKind GetPartnerKind()
    {
        // Matching is exact and case-sensitive. A null or unlisted source, such as "facebook" in
        // lower case, falls to the default branch and throws.
        switch (source)
        {
            case "FACEBOOK":
                return PartnerKind.Facebook;
            case "GOOGLE":
                return PartnerKind.GooglePlus;
            case "ODNOKLASSNIKI_RU":
                return PartnerKind.Ok;
            default:
                throw new NotSupportedException("Unknown partner source: " + source);
        }
    }
}
