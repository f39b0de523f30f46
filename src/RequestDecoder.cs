/// <summary>
/// Base requiring Serialize; IsFriendsRegisteredResponse passes itself as the type argument.
/// </summary>
public abstract class RequestDecoder<T>
{
    public abstract string Serialize();
}
