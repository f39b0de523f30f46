/*
 * Plain data holders for a lobby queue status and the opponent it is paired with; their ToString
 * overrides give one-line summaries for logs.
 */
using System;
using Boomlagoon.JSON;

class LobbyStatus
{
    public long queuedAt;
    public string state;
    public string gameId;
    public bool isHost;
    public long queueSize;
    public OpponentInfoResponse opponentInfo;

    public override String ToString()
    {
        // Leaves out queueSize and opponentInfo.
        return String.Format("QueuedAt: {0}, State: {1}, GameId: {2}, IsHost: {3}", queuedAt, state, gameId, isHost);
    }
}

public class OpponentInfoResponse
{
    public string name;
    public string photo;
    public int rating;

    public override String ToString()
    {
        return String.Format("Name: {0}, Photo: {1}, Rating: {2}", name, photo, rating);
    }
}
