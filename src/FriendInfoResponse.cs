/*
 * Holds another player's profile as read from JSON: first and last name, lives, rating, an online
 * flag and, when present, a nested campaigns object parsed by LevelsStatus. It has only a read
 * path and a multi-line ToString, with no Serialize.
 */
using Boomlagoon.JSON;
using System.Text;

public class FriendInfoResponse
{
    public string name;
    public string lastName;
    public int livesAmount;
    /// <summary>
    /// The 1200 default lasts only on instances built with the bare constructor, because
    /// DeserializeJson always overwrites it with the JSON value.
    /// </summary>
    public int rating = 1200;
    public bool online;
    public LevelsStatus campaigns;

    public FriendInfoResponse() { }

    public static FriendInfoResponse Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static FriendInfoResponse DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        FriendInfoResponse result = new FriendInfoResponse();
        result.name = source.GetString("name");
        result.lastName = source.GetString("lastName");
        result.livesAmount = (int)source.GetLong("livesAmount");
        result.rating = (int)source.GetLong("rating");
        result.online = source.GetBoolean("online");
        JsonObject campaignsObject = source.GetObject("campaigns");
        // A missing campaigns object leaves campaigns null, and ToString checks for that before
        // walking its levels.
        if (campaignsObject != null)
        {
            result.campaigns = LevelsStatus.DeserializeJson(campaignsObject);
        }
        return result;
    }

    public override string ToString()
    {
        StringBuilder campaignStringBuilder = new StringBuilder(256);
        if (campaigns != null)
        {
            foreach (var item in campaigns.levels)
            {
                // Each level entry prints as its key, then =>, then its lastLevel, on a line of
                // its own.
                campaignStringBuilder.Append(item.Key + "=>" + item.Value.lastLevel);
                campaignStringBuilder.Append("\n");
            }
        }
        return "FriendInfoResponse:\nName: " + name + "\nLastname: " + lastName + "\nLives: " + livesAmount + "\nRating: " + rating + "\n Campaigns:" + campaignStringBuilder.ToString();
    }
}
