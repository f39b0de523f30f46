/*
 * Carries one item id as a one-key JSON object for the wealth/addItem endpoint. Deserialize parses
 * text and hands the object to DeserializeJson, and Serialize renders SerializeJson's object as
 * text.
 */
using Boomlagoon.JSON;

public class AddInventoryItem : AbstractRequest
{
    public int itemId;

    public AddInventoryItem() {}

	public static AddInventoryItem Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static AddInventoryItem DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        AddInventoryItem result = new AddInventoryItem();
        // The long from JSON is narrowed to int, so in an unchecked context 4294967297 becomes 1.
        result.itemId = (int) source.GetLong("itemId");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("itemId", itemId); 
        return result;
    }

    public override string url
    {
        get
        {
            return "wealth/addItem";
        }
    }
}
