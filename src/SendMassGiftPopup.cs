/*
 * Runs a popup that offers up to six friends for a life gift and sends the gift to those left
 * checked. UpdateFriendList first rebuilds a pool of candidate friends. It then fills buttons from
 * the pool by random draws without repeats, either reusing buttons already listed, adopting
 * buttons already under the panel, or creating new ones. New buttons start checked, and
 * CheckboxCallback keeps checkedFriends in step with the boxes. SendGifts chooses a follow-up
 * popup from the service's login flags and the number of friends checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SendMassGiftPopup : IngamePopup
{
    /// <summary>
    /// The candidate pool is keyed by friend uid, so adding the same friend twice keeps one entry.
    /// GetRandomFriend removes each friend it hands out.
    /// </summary>
    private DictionaryFixed<string, FriendInfo> availableRandomFriends = new DictionaryFixed<string, FriendInfo>();

    private List<FriendInfo> checkedFriends = new List<FriendInfo>();

    private List<FriendButton> friendButtonsList = new List<FriendButton>();
    public FriendButton extistingFriendButtonPrefab;
    public GameObject existingFriendsPanel;

    /// <summary>
    /// Grid layout in panel units: three columns spaced by spacing, rows spaced by spacingY,
    /// starting from paddingX and paddingY.
    /// </summary>
    private int spacing = 144;
    private int spacingY = 190;

    private int paddingX = -144;
    private int paddingY = 90;

    /// <summary>
    /// The number of buttons to create fresh; ResetRandomFriends sets it to the pool size, capped
    /// at six.
    /// </summary>
    private int maxItemCount = 6;

    public UIButton reloadButton;
    public UIButton sendGiftsButton;

    protected override void ManualStart()
    {
        UIEventListener.Get(reloadButton.gameObject).onClick = (a) =>
                                                                    {
                                                                        ReloadFriends();
                                                                    };

        UIEventListener.Get(sendGiftsButton.gameObject).onClick = (a) =>
                                                                      {
                                                                          SendGifts();
                                                                      };
    }

    private void SendGifts()
    {
        // One checked friend brings up a single-gift popup and more bring up a multiple-gift one;
        // the request then goes out for all checked friends with GiftType.LIFE. With nobody
        // checked, only a pick-a-friend prompt appears.
        if (The.IntegrationService.LoginData.CanGiftsBeSentNow)
        {
            if (checkedFriends.Count > 0)
            {
                if (checkedFriends.Count > 1)
                {
                    GuiBase.ShowDefaultIngamePopup(Close, typeof (MultipleGiftSentPopup));
                }
                else
                {
                    GuiBase.ShowDefaultIngamePopup(Close, typeof (GiftSentPopup));
                }

                The.IntegrationService.GiveGiftRequest(checkedFriends, GiftType.LIFE);
            }
            else
            {
                GuiBase.ShowDefaultIngamePopup(null, typeof (PickAFriendPopup));
            }
        }
        else // Gift not sent you is able to send gifts but you have just sent this gift
            if (The.IntegrationService.LoginData.CanGiftsBeSentInGeneral)
            {
                GuiBase.ShowDefaultIngamePopup(Close, typeof (GiftNotSentTimerPopup));
            }
            else
            {
                GuiBase.ShowDefaultIngamePopup(Close, typeof (GiftNotSentInvitePopup));
            }
    }

    internal void ReloadFriends()
    {
        // Reload does nothing while gifts can't be sent now.
        if (The.IntegrationService.LoginData.CanGiftsBeSentNow)
        {
            UpdateFriendList();
        }
    }

    internal void UpdateFriendList()
    {
        // The pool is rebuilt before any button draws from it; if it ends up empty, Close is
        // called inside ResetRandomFriends.
        ResetRandomFriends();

        {
            // Buttons already listed get fresh random friends; once the pool runs out,
            // GetRandomFriend yields null for the rest.
            if (friendButtonsList != null && friendButtonsList.Count > 0)
            {
                Debug.Log("friend list not empty!");
                foreach (FriendButton fb in friendButtonsList)
                {
                    fb.SetFriendInfo(GetRandomFriend(), MonsterKind.None, 100, 100);
                    fb.Reset();
                }
            }
            else
            {
                // Buttons already under the panel but not yet listed are adopted and laid out by
                // their order among the panel's FriendButton children.
                if (existingFriendsPanel.transform.childCount > 0)
                {
                    Debug.Log("Children found, but list is empty");
                    int i = 0;
                    foreach (FriendButton fb in existingFriendsPanel.GetComponentsInChildren<FriendButton>())
                    {
                        SetPosition(fb, i);
                        friendButtonsList.Add(fb);
                        fb.Reset();
                        fb.SetFriendInfo(GetRandomFriend(), MonsterKind.None, 100, 100);
                        i++;
                    }
                }
                else
                {
                    // Only this path creates buttons, maxItemCount of them, each checked from the
                    // start.
                    AddFriendButtons();
                }
            }
        }
    }

    private FriendInfo GetRandomFriend()
    {
        // Picks a uniform index over the current pool and removes that friend, so no friend is
        // drawn twice until the next reset. Returns null when the pool is empty.
        if (availableRandomFriends.Count == 0)
        {
            return null;
        }

        int index = UnityEngine.Random.Range(0, availableRandomFriends.Count);
        var poolFriends = new List<FriendInfo>(availableRandomFriends.Values);
        FriendInfo randomFriend = poolFriends[index];

        availableRandomFriends.Remove(randomFriend.uid);

        return randomFriend;
    }

    /// <summary>
    /// Fills the pool in tiers, each used only while the pool holds fewer than six and fewer than
    /// all friends. The tiers are online friends below the life cap, then offline friends below the
    /// cap, then every friend.
    /// </summary>
    private void ResetRandomFriends()
    {
        availableRandomFriends.Clear();

        foreach (FriendInfo friendInfo in The.IntegrationService.GetFriends())
        {
            if (friendInfo.online)
            {
                if (friendInfo.friendInfoResponse != null)
                {
                    if (friendInfo.friendInfoResponse.livesAmount < RubySetup.MaxLives)
                    {
                        availableRandomFriends[friendInfo.uid] = friendInfo;
                    }
                }
            }
        }

        if (availableRandomFriends.Count < 6 && availableRandomFriends.Count < The.IntegrationService.GetFriends().Count)
        {
            foreach (FriendInfo friendInfo in The.IntegrationService.GetFriends())
            {
                if (!friendInfo.online)
                {
                    if (friendInfo.friendInfoResponse != null)
                    {
                        if (friendInfo.friendInfoResponse.livesAmount < RubySetup.MaxLives)
                        {
                            availableRandomFriends[friendInfo.uid] = friendInfo;
                        }
                    }
                }
            }
        }

        if (availableRandomFriends.Count < 6 && availableRandomFriends.Count < The.IntegrationService.GetFriends().Count)
        {
            foreach (FriendInfo friendInfo in The.IntegrationService.GetFriends())
            {
                availableRandomFriends[friendInfo.uid] = friendInfo;
            }
        }

        if (availableRandomFriends.Count < 6 && availableRandomFriends.Count < The.IntegrationService.GetFriends().Count)
        {
            foreach (FriendInfo friendInfo in The.IntegrationService.GetFriends())
            {
                FriendInfo friendInfo1 = friendInfo;
                if (friendInfo.friendInfoResponse == null && availableRandomFriends.Count < 6)
                {
                    // Friends without loaded info get a data request, and each is added to the
                    // pool only when its callback runs.
                    friendInfo.GetAdditionalData((a, b) =>
                                                     {
                                                         availableRandomFriends[friendInfo1.uid] = friendInfo1;
                                                     });
                }
            }
        }

        if (availableRandomFriends.Count == 0)
        {
            Debug.LogException(new Exception("No friends found!"));
        }

        // For example, with four friends in the pool, four buttons are made; with none, the popup
        // closes.
        maxItemCount = Math.Min(6, availableRandomFriends.Count);

        if (maxItemCount == 0)
        {
            Close();
        }
    }

    private void AddFriendButtons()
    {
        friendButtonsList = new List<FriendButton>();

        for (int i = 0; i < maxItemCount; i++)
        {
            AddFriendButton(i);
        }
    }

    /// <summary>
    /// Adds a friend only once, even if it is reported checked repeatedly; unchecking a friend who
    /// is not in the list changes nothing.
    /// </summary>
    private void CheckboxCallback(FriendInfo friendInfo, bool Checked)
    {
        if (Checked)
        {
            if (!checkedFriends.Contains(friendInfo))
            {
                checkedFriends.Add(friendInfo);
            }
        }
        else
        {
            checkedFriends.Remove(friendInfo);
        }
    }

    private void AddFriendButton(int slot)
    {
        var friendObject = NGUITools.AddChild(existingFriendsPanel, extistingFriendButtonPrefab.gameObject);
        FriendButton friend = friendObject.GetComponent<FriendButton>();

        SetPosition(friend, slot);

        friend.CheckboxCallback(CheckboxCallback);

        friend.SetFriendInfo(GetRandomFriend(), MonsterKind.None, 100, 100);

        // Each new button's friend starts in checkedFriends, and the button is then given the
        // checked list.
        CheckboxCallback(friend.friendInfo, true);

        friend.CheckboxCheck(checkedFriends);

        friendButtonsList.Add(friend);
    }

    private void SetPosition(FriendButton friend, int slot)
    {
        // A slot goes to column slot % 3 and row slot / 3. Slot 4 lands at x = -144 + 144 = 0 and y = 90
        // - 190 = -100.
        friend.transform.localPosition = new Vector3(paddingX + (slot % 3) * spacing, paddingY - (slot / 3) * spacingY, -1);
        friend.slotNumber = slot;
    }

    public void SetFriends()
    {
    }
}
