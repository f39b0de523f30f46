/// <summary>
/// Five duel requests, one each under integration/duel for invite, deny, start, finish and cancel.
/// Each has a fixed url and carries no data fields of its own.
/// </summary>
public class DuelGetInvite : AbstractRequest
{
    public override string url
    {
        get
        {
            return "integration/duel/invite";
        }
    }

    /// <summary>
    /// Returns an empty string rather than the base default "{}", so no JSON object body is
    /// produced. DuelDeny, DuelStart, DuelFinish and DuelCancel do the same.
    /// </summary>
    public override string Serialize()
    {
        return string.Empty;
    }
}

class DuelDeny : AbstractRequest
{
    public override string url
    {
        get
        {
            return "integration/duel/deny";
        }
    }

    public override string Serialize()
    {
        return string.Empty;
    }
}

class DuelStart : AbstractRequest
{
    public override string url
    {
        get
        {
            return "integration/duel/start";
        }
    }

    public override string Serialize()
    {
        return string.Empty;
    }
}

class DuelFinish : AbstractRequest
{
    public override string url
    {
        get
        {
            return "integration/duel/finish";
        }
    }

    public override string Serialize()
    {
        return string.Empty;
    }
}

class DuelCancel : AbstractRequest
{
    public override string url
    {
        get
        {
            return "integration/duel/cancel";
        }
    }

    public override string Serialize()
    {
        return string.Empty;
    }
}
