/*
 * Registers an account at account/register, sending an email and a password as JSON keys of the
 * same names.
 */
using Boomlagoon.JSON;

public class RegisterRequest : AbstractRequest 
{
    public string email;
    public string password;

    public RegisterRequest() {}

    /// <summary>
    /// The username argument is stored as email, so the address goes in this argument; the JSON key
    /// is email either way.
    /// </summary>
    public RegisterRequest(string username, string pass) 
    {
        this.email = username;
        this.password = pass;
    }

    public static RegisterRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static RegisterRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        RegisterRequest result = new RegisterRequest();
        result.email = source.GetString("email");
        // The password is written and read as a plain string inside the JSON.
        result.password = source.GetString("password");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("email", email); 
        result.Add("password", password); 
        return result;
    }

    public override string url 
    {
        get {
            return "account/register";
        }
    }
}
