/*
 * Holds a friend's profile. It reads and writes five JSON fields and loads extra server data and a
 * photo only when asked. GetAdditionalData either asks the integration service or reuses the
 * cached FriendInfoResponse. Both paths end in GetFriendInfoCallback, which stores the response
 * and passes it on. GetPhoto downloads the photo URL once in a coroutine, or falls back to a face
 * texture from PrefabLibrary. SetTexture then scales the texture to fit the requested box.
 * GetScore reads a level's score from the cached response.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

public class FriendInfo : RequestDecoder<FriendInfo>
{
    public string uid;
    public string name;
    public string lastName;
    public string photo;
    public bool online;

    /// <summary>
    /// Cached photo or fallback texture. Once it is set, GetPhoto skips the download.
    /// </summary>
    private Texture2D mTex;
    /// <summary>
    /// Null until loaded by GetAdditionalData, or partly filled by the opponent constructor.
    /// </summary>
    internal FriendInfoResponse friendInfoResponse;

    /// <summary>
    /// Only the latest callback is kept. A second request made before the first response arrives
    /// replaces it.
    /// </summary>
    private Action<FriendInfoResponse, FriendInfo> additionalDataCallback;


    public FriendInfo()
    {
    }

    public FriendInfo(Texture2D photoTexture)
    {
        mTex = photoTexture;
    }

    /// <summary>
    /// Builds a partial friend with no uid and a response that holds only the name and rating.
    /// GetAdditionalData reuses that response unless forced is set.
    /// </summary>
    public FriendInfo(OpponentInfoResponse opponentInfo)
    {
        name = opponentInfo.name;
        photo = opponentInfo.photo;
        friendInfoResponse = new FriendInfoResponse();
        friendInfoResponse.rating = opponentInfo.rating;
        friendInfoResponse.name = name;
    }

    public static FriendInfo Deserialize(string s)
    {
        // If parsing yields null, the result is null.
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static FriendInfo DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        return new FriendInfo
        {
            uid = source.GetString("uid"),
            name = source.GetString("name"),
            lastName = source.GetString("lastName"),
            photo = source.GetString("photo"),
            online = source.GetBoolean("online"),
        };
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        return new JsonObject
        {
            {"uid", uid},
            {"name", name},
            {"lastName", lastName},
            {"photo", photo},
            {"online", online}
        };
    }

    public override string ToString()
    {
        return string.Format("FriendInfo: Uid: {0}, Name: {1}, Last Name: {2}, Photo: {3} ------{4}", uid, name, lastName, photo, friendInfoResponse);
    }

    public void GetAdditionalData(Action<FriendInfoResponse, FriendInfo> additionalCallback, bool forced = false)
    {
        // Only an exact empty string counts as missing here. A null uid still goes on to the
        // cache-or-request branch.
        if (uid != string.Empty)
        {
            additionalDataCallback = additionalCallback;
            // forced bypasses the cache and asks the service again.
            if (friendInfoResponse == null || forced)
            {
                Debug.Log("GetFriend info");
                The.IntegrationService.GetFriendInfo(this, GetFriendInfoCallback);
            }
            else
            {
                GetFriendInfoCallback(friendInfoResponse);
            }
        }
        else
        {
            GetFriendInfoCallback(null);
        }
    }

    private void GetFriendInfoCallback(FriendInfoResponse response)
    {
        // Overwrites the cache with whatever arrives, including null, before notifying the
        // callback.
        friendInfoResponse = response;
        if (additionalDataCallback != null)
        {
            additionalDataCallback(response, this);
        }
    }

    internal void GetPhoto(GameObject loading, UITexture photoTexture, MonsterKind fallBackFace = MonsterKind.None, int photoW = 100, int photoH = 100)
    {
        // Without a URL there is nothing to download, so the fallback face is used directly.
        if (string.IsNullOrEmpty(photo))
        {
            SetFallBackTexture(loading, photoTexture, photoW, photoH, fallBackFace);
        }
        else
        {
            if (mTex == null)
            {
                GuiBase.UIRoot2D.StartCoroutine(StartDownload(loading, photoTexture, photoW, photoH, fallBackFace));
            }
            else
            {
                SetTexture(loading, photoTexture, photoW, photoH);
            }
        }
    }

    private System.Collections.IEnumerator StartDownload(GameObject loading, UITexture photoTexture, int photoW, int photoH, MonsterKind fallBackFace)
    {
        // SetTexture is the only place that hides this loading object again.
        NGUITools.SetActive(loading, true);
        var www = new WWW(photo);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
            SetFallBackTexture(loading, photoTexture, photoW, photoH, fallBackFace);
            www.Dispose();
        }
        else
        {
            // Caching the downloaded texture lets later GetPhoto calls skip the download.
            mTex = www.texture;
            if (mTex != null)
            {
                SetTexture(loading, photoTexture, photoW, photoH);
            }

            www.Dispose();
        }
    }

    private void SetFallBackTexture(GameObject loading, UITexture photoTexture, int photoW, int photoH, MonsterKind fallBackFace)
    {
        // For example, a kind X gives "x-monster-icon300". The None kind switches to
        // "UnknownFace".
        string prefabName = fallBackFace.ToString().ToLower() + "-monster-icon300";
        if (fallBackFace == MonsterKind.None)
        {
            prefabName = "UnknownFace";
        }
        mTex = PrefabLibrary.GetFace(prefabName);
        if (mTex != null)
        {
            SetTexture(loading, photoTexture, photoW, photoH);
        }
    }

    private void SetTexture(GameObject loading, UITexture photoTexture, int photoW, int photoH)
    {
        float width = mTex.width;
        float height = mTex.height;
        // Fits the longer side to the box. A 200x100 texture with photoW 100 becomes 100x50, and a
        // 100x200 texture with photoH 100 becomes 50x100. A square texture takes the else branch
        // and is sized by photoH.
        if (width / height > 1f)
        {
            height *= photoW / width;
            width = photoW;
        }
        else
        {
            width *= photoH / height;
            height = photoH;
        }
        // The widget may have been destroyed during the download. In that case the texture stays
        // cached and the indicator is still hidden.
        if (photoTexture != null)
        {
            mTex.wrapMode = TextureWrapMode.Clamp;
            photoTexture.mainTexture = mTex;
            // MakePixelPerfect applies the native size first, and the width and height assigned
            // next override it.
            photoTexture.MakePixelPerfect();
            photoTexture.color = Color.white;
            photoTexture.width = (int) width;
            photoTexture.height = (int) height;
        }
        else
        {
            Debug.LogWarning("Texture loaded, but UItexture already destroyed");
        }

        NGUITools.SetActive(loading, false);
    }

    public string GetFullName()
    {
        // Trim removes the joining space when either part is empty. String concatenation treats a
        // null part as empty.
        return (name + " " + lastName).Trim();
    }

    public int GetScore(LevelConfig levelConfig)
    {
        if (levelConfig == null)
        {
            return 0;
        }
        Campaign campaign = levelConfig.Campaign;
        int levelIndex = levelConfig.Index;
        // A missing response, campaign entry, score map or level all give 0, the same result as a
        // null config.
        return friendInfoResponse != null &&
               friendInfoResponse.campaigns != null &&
               friendInfoResponse.campaigns.levels != null &&
               friendInfoResponse.campaigns.levels.ContainsKey(campaign) &&
               friendInfoResponse.campaigns.levels[campaign].levelScores != null &&
               friendInfoResponse.campaigns.levels[campaign].levelScores.ContainsKey(levelIndex)
            ? friendInfoResponse.campaigns.levels[campaign].levelScores[levelIndex]
            : 0;
    }
}
