/*
 * Request to "wealth/addItem" whose JSON body is {"itemId": ...}. Deserialize parses text and
 * passes it to DeserializeJson, which returns null for a null object and otherwise reads that one
 * key. Serialize writes the key back through SerializeJson.
 */
using System;
using Boomlagoon.JSON;

public class InventoryGiveRequest : AbstractRequest
{

    public string itemId;

    public InventoryGiveRequest()
    {
    }


    public InventoryGiveRequest(string itemId, DateTime? expireDate)
    {
        this.itemId = itemId;
    }


    public static InventoryGiveRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static InventoryGiveRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        return new InventoryGiveRequest
        {
            itemId = source.GetString("itemId")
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
                "itemId", itemId
            }
        };
    }


    public override string url
    {
        get
        {
            return "wealth/addItem";
        }
    }
}
