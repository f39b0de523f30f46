/*
 * Holds one multiplayer session. Only the game type and callback are set by the constructor, and
 * the callback is readonly. Game id, state, queue size, player token and opponent info are public
 * fields filled in later.
 */
using UnityEngine;

public class MultiplayerState
{
    public MultiplayerGameType GameType;
    public readonly MultiplayerCallback multiplayerCallback;
    public string gameId;
    public GameState gameState;
    public long queueSize;
    public string playerToken;

    public FriendInfo opponentInfo;

    public MultiplayerState(MultiplayerGameType type, MultiplayerCallback multiplayerCallback)
    {
        GameType = type;
        this.multiplayerCallback = multiplayerCallback;
    }
}
