/*
 * Built from a LoginToken, it keeps the gift delay, the bonus list and a timer that counts down
 * the delay. Two properties then decide whether gifts can be sent, from the timer and the current
 * friend count.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoginData
{
    public float giftAfter;
    public List<BonusResponse> bonuses;
    internal DateTimeTimer giftTimer;

    public LoginData(LoginToken loginToken)
    {
        if (loginToken != null)
        {
            Debug.Log("New login token:" + loginToken);
            if (loginToken.giftAfter < 0)
            {
                // Negative delays are clamped in place on the token itself, so -5 becomes 0 and
                // the timer ends at once.
                loginToken.giftAfter = 0;
            }
            this.giftAfter = loginToken.giftAfter;
            this.bonuses = loginToken.bonuses;
            giftTimer = new DateTimeTimer(giftAfter);
        }
        else
        {
            Debug.Log("New login token is NULL");
        }

        // Runs for both a null token and a token with null bonuses, so bonuses is never null after
        // construction.
        if (bonuses == null)
        {
            bonuses = new List<BonusResponse>();
        }
    }

    public bool CanGiftsBeSentNow
    {
        get
        {
            // A null token leaves no timer, so gifts are never sendable now.
            if (giftTimer == null)
            {
                return false;
            }

            if (The.IntegrationService.GetFriends().Count == 0)
            {
                return false;
            }

            return giftTimer.IsEnded();
        }
    }

    public bool CanGiftsBeSentInGeneral
    {
        get
        {
            // True whenever there is at least one friend, whatever the timer says, because
            // CanGiftsBeSentNow also needs friends.
            return CanGiftsBeSentNow || The.IntegrationService.GetFriends().Count > 0;
        }
    }
}
