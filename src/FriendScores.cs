/*
 * Pairs a friend uid with a score total, with fields marked for Unity serialization.
 */
using UnityEngine;

public class FriendScores
{
    [SerializeField]
    public string uid;
    [SerializeField]
    public long scores;

    public FriendScores(string uid, long scores)
    {
        this.uid = uid;
        this.scores = scores;
    }
}
