/*
 * Packs a batch of GameStat records and a client id into one object for a reporter. The stats
 * array is a separate copy of the list, so the caller can clear its list afterwards.
 */
using System.Collections.Generic;

public class GameUpdate : RequestDecoder<GameUpdate>
{
    public string clientid;
    public GameStat[] stats;

    /// <summary>
    /// id, processor and device are accepted but not stored.
    /// </summary>
    public GameUpdate(List<GameStat> requests, string id, string processor, string device, string clientid)
    {
        this.clientid = clientid;
        stats = new GameStat[requests.Count];
        for (int i = 0; i < requests.Count; i++)
        {
            stats[i] = requests[i];
        }
    }

    public override string Serialize()
    {
        return string.Empty;
    }
}
