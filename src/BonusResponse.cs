/*
 * Describes one granted bonus and its reward, built either from Bonus and Reward objects or from
 * JSON such as the bonuses arrays in LoginToken and GiftResponse. The two enum fields travel as
 * their member names. They pass through Utils' encoding on write and through its decoding before
 * Enum.Parse on read, so the text must match a member name exactly.
 */
using Boomlagoon.JSON;

public class BonusResponse : RequestDecoder<BonusResponse> {

    public BonusType bonusType;
    public RewardType rewardType;
    public bool completed;
    public int amount;
    public string name;
    public int day;

    public BonusResponse() { }

    /// <summary>
    /// Copies the bonus id into name and always marks the bonus completed; day stays 0 unless the
    /// three-argument overload sets it.
    /// </summary>
    public BonusResponse(Bonus bonus, Reward reward) 
    {
        this.amount = reward.amount;
        this.bonusType = bonus.bonusType;
        this.completed = true;
        this.name = bonus.bonusId;
        this.rewardType = reward.rewardType;
    }

    public BonusResponse(Bonus bonus, Reward reward, int day) : this(bonus, reward)
    {
        this.day = day;
    }

	public static BonusResponse Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static BonusResponse DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        BonusResponse result = new BonusResponse();
        // Enum.Parse throws if the decoded name matches no BonusType member, which aborts the
        // whole parse; the same holds for rewardType on the next line.
        result.bonusType = (BonusType) System.Enum.Parse(typeof(BonusType), Utils.DecodeEncodedNonAsciiCharacters(source.GetString("bonusType"))); 
        result.rewardType = (RewardType) System.Enum.Parse(typeof(RewardType), Utils.DecodeEncodedNonAsciiCharacters(source.GetString("rewardType"))); 
        result.completed = source.GetBoolean("completed") ;
        result.amount = (int) source.GetLong("amount");
        result.name = source.GetString("name") ;
        result.day = (int) source.GetLong("day");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("bonusType", Utils.EncodeNonAsciiCharacters(bonusType.ToString())); 
        result.Add("rewardType", Utils.EncodeNonAsciiCharacters(rewardType.ToString())); 
        result.Add("completed", completed); 
        result.Add("amount", amount); 
        result.Add("name", name); 
        result.Add("day", day); 
        return result;
    }

	public override string ToString ()
	{
        return string.Format("BonusType: {0}, RewardType: {1}, Completed: {2}, Amount: {3}, Name: {4}, Day: {5}", bonusType, rewardType, completed, amount, name, day);
    }
}
