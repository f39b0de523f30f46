/*
 * Request to "integration/referral" carrying one uid as {"uid": ...}. Deserialize parses text and
 * passes the object to DeserializeJson, which returns null for a null object. Serialize builds the
 * same single-key object through SerializeJson.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class ReferralRequest : AbstractRequest
{

    public string uid;

    public ReferralRequest()
    {
    }


    public ReferralRequest(string uid)
    {
        this.uid = uid;
    }


    public static ReferralRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static ReferralRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        return new ReferralRequest
        {
            uid = source.GetString("uid")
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
            }
        };
    }


    /// <summary>
    /// This is only the relative path; the body holds nothing but the uid.
    /// </summary>
    public override string url
    {
        get
        {
            return "integration/referral";
        }
    }
}
