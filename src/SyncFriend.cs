/*
 * Carries a friend's uid, first name, photo string and last name as JSON, plus an optional
 * Texture2D that is kept beside them but never serialized. It derives from AbstractRequest yet has
 * no endpoint: reading url throws NotSupportedException.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class SyncFriend : AbstractRequest
{
    public string uid;
    public string name;
    public string photo;
    public string lastName;
    /// <summary>
    /// Set only through the five-argument constructor and readable through PhotoTexture.
    /// DeserializeJson leaves it null, since the texture has no JSON form here.
    /// </summary>
    private Texture2D photoTexture;

    public SyncFriend() { }

    public SyncFriend(string uid, string name, string photo, string lastName, Texture2D photoTex)
    {
        this.uid = uid;
        this.name = name;
        this.photo = photo;
        this.lastName = lastName;
        this.photoTexture = photoTex;
    }

    public static SyncFriend Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static SyncFriend DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        SyncFriend result = new SyncFriend();
        result.uid = source.GetString("uid");
        result.name = source.GetString("name");
        result.photo = source.GetString("photo");
        result.lastName = source.GetString("lastName");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("uid", uid);
        result.Add("name", name);
        result.Add("photo", photo);
        result.Add("lastName", lastName);
        return result;
    }

    public Texture2D PhotoTexture
    {
        get
        {
            return photoTexture;
        }
    }

    public override string url
    {
        // Any code path that asks this object for its url fails with this exception, so it cannot
        // be sent the way the other requests are.
        get { throw new System.NotSupportedException(); }
    }

    public override string ToString()
    {
        return string.Format("Uid: {0}, Name: {1}, Photo: {2}, LastName: {3}", uid, name, photo, lastName);
    }
}
