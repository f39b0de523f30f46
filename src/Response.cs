/// <summary>
/// An empty Response class, and InitResponse holding a numeric userId.
/// </summary>
class Response
{
}

class InitResponse
{
    public long userId;
}
