/*
 * Request bound to the "save/load" endpoint whose body is an empty JSON object.
 */
using System;

class LoadSaveRequest : AbstractRequest
{
    public override string url
    {
        get
        {
            return "save/load";
        }
    }

    public override String Serialize()
    {
        return "{}";
    }
}
