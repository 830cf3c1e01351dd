/*
 * Builds leaderboard and player-profile requests and sends them through IvyHttpHelper as
 * coroutines. Each public request method pairs two helpers for the same RequestCommand. GetUrl
 * appends an endpoint path to a base URL read from RiseSdk config. GetUrlDic fills that command's
 * form fields. The listener then receives the response text, or null on failure. GetUid supplies
 * the player id for most requests and caches it both in the uid field and through TopRunManager.
 * The country region instead issues WWW requests directly, in coroutines that callers must start
 * themselves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;



public class IvyCloud
{
    /// <summary>
    /// Selects both the endpoint path in GetUrl and the field set in GetUrlDic. None matches no
    /// case in either, so it gives the bare base URL and an empty field set.
    /// </summary>
    public enum RequestCommand
    {
        Register,
        UpdateUserInfo,
        PushScore,
        PullList,
        GetUserName,
        GetServerTime,
        UpdateUserName,
        GetListCount,
        None,
    }

    /// <summary>
    /// Eagerly created shared instance; its only per-instance state is the cached uid, so every
    /// caller sees the same id.
    /// </summary>
    public static IvyCloud Instance = new IvyCloud();
    string LeaderBoardUrl = string.Empty;
    /// <summary>
    /// Set as a side effect of GetUid and read through UID, which stays null until GetUid has run
    /// at least once.
    /// </summary>
    string uid;

    #region api functions
    /// <summary>
    /// Maps a command to its form fields and ignores parameters that command does not use.
    /// Period-scoped commands send only one of month, week or day, in that order of precedence:
    /// month "" with week "3" and day "5" yields week=3 and no day field. GetServerTime yields an
    /// empty dictionary, which makes IvyHttpHelper send a plain GET.
    /// </summary>
    private Dictionary<string, string> GetUrlDic(RequestCommand cmd, string info = "", string rankTag = "", int score = 0, int startIdx = 0, int endIdx = 20, string month = "", string week = "", string day = "")
    {

        Dictionary<string, string> dic = new Dictionary<string, string>();
        switch (cmd)
        {
            case RequestCommand.GetServerTime:
                break;
            case RequestCommand.GetUserName:
                // GetUserName and UpdateUserName send the id under the key uuid, while the other
                // commands use uid.
                dic["uuid"] = GetUid();
                dic["appid"] = GetAppid();
                break;
            case RequestCommand.GetListCount:
                dic["appid"] = GetAppid();
                dic["tag"] = rankTag;
                if (!string.IsNullOrEmpty(month))
                {
                    dic["month"] = month;
                }
                else if (!string.IsNullOrEmpty(week))
                {
                    dic["week"] = week;
                }
                else if (!string.IsNullOrEmpty(day))
                {
                    dic["day"] = day;
                }
                break;
            case RequestCommand.PullList:
                dic["uid"] = GetUid();
                dic["appid"] = GetAppid();
                dic["tag"] = rankTag;
                // Sent as plain integer strings; the default range is 0 to 20.
                dic["start"] = startIdx.ToString("");
                dic["end"] = endIdx.ToString("");
                if (!string.IsNullOrEmpty(month))
                {
                    dic["month"] = month;
                }
                else if (!string.IsNullOrEmpty(week))
                {
                    dic["week"] = week;
                }
                else if (!string.IsNullOrEmpty(day))
                {
                    dic["day"] = day;
                }
                break;
            case RequestCommand.PushScore:
                dic["uid"] = GetUid();
                dic["appid"] = GetAppid();
                dic["tag"] = rankTag;
                dic["score"] = score.ToString("");
                // An empty info is omitted entirely rather than sent as a blank field.
                if (!string.IsNullOrEmpty(info))
                {
                    dic["info"] = info;
                }
                if (!string.IsNullOrEmpty(month))
                {
                    dic["month"] = month;
                }
                else if (!string.IsNullOrEmpty(week))
                {
                    dic["week"] = week;
                }
                else if (!string.IsNullOrEmpty(day))
                {
                    dic["day"] = day;
                }
                break;
            case RequestCommand.UpdateUserInfo:
            case RequestCommand.Register:
                dic["uid"] = GetUid();
                dic["appid"] = GetAppid();
                if (!string.IsNullOrEmpty(info))
                {
                    dic["info"] = info;
                }
                break;
            case RequestCommand.UpdateUserName:
                dic["uuid"] = GetUid();
                dic["appid"] = GetAppid();
                // Unlike info for other commands, nick is sent even when it is empty.
                dic["nick"] = info;
                break;
        }
        return dic;
    }

    /// <summary>
    /// Reads the base URL from RiseSdk config key 2 on every call and appends the endpoint path,
    /// e.g. base + "/index/commit" for PushScore. Register and UpdateUserInfo share one endpoint.
    /// </summary>
    string GetUrl(RequestCommand cmd)
    {
        string url = LeaderBoardUrl;
        url = RiseSdk.Instance.GetConfig(2);
        switch (cmd)
        {
            case RequestCommand.GetServerTime:
                url = url + "/index/gettime";
                break;
            case RequestCommand.GetListCount:
                url = url + "/index/getRecordCount";
                break;
            case RequestCommand.GetUserName:
                url = url + "/index/getname";
                break;
            case RequestCommand.PullList:
                url = url + "/index/mobile_sv";
                break;
            case RequestCommand.PushScore:
                url = url + "/index/commit";
                break;
            case RequestCommand.Register:
            case RequestCommand.UpdateUserInfo:
                url = url + "/index/commit_info";
                break;
            case RequestCommand.UpdateUserName:
                url = url + "/index/upname";
                break;
        }
        return url;
    }

    /// <summary>
    /// Posts no fields, so the helper issues a GET; the listener gets the raw response text, or
    /// null on failure.
    /// </summary>
    public Coroutine RequestServerSecTime(Action<string> listener)
    {
        return IvyHttpHelper.Instance.MakeRequest(GetUrl(RequestCommand.GetServerTime), data =>
        {
            if (listener != null)
            {
                listener(data);
            }
        }, GetUrlDic(RequestCommand.GetServerTime));
    }
    public Coroutine RequestLeaderBoardCount (string rankTag, Action<string> listener, string month = "", string week = "", string day = "")
    {
        return IvyHttpHelper.Instance.MakeRequest(GetUrl(RequestCommand.GetListCount), data =>
        {
            if (listener != null)
            {
                listener(data);
            }
        }, GetUrlDic(RequestCommand.GetListCount, rankTag: rankTag, month: month, week: week, day: day));
    }
    public Coroutine RequestCloudName(Action<string> listener)
    {
        return IvyHttpHelper.Instance.MakeRequest(GetUrl(RequestCommand.GetUserName), data =>
        {
            if (listener != null)
            {
                listener(data);
            }
        }, GetUrlDic(RequestCommand.GetUserName));
    }
    /// <summary>
    /// An empty body is turned into null, so the listener sees the same value for network errors
    /// and empty responses.
    /// </summary>
    public Coroutine RequestLeaderBoardsData(string rankTag, int startIdx, int endIdx, Action<string> listener, string month = "", string week = "", string day = "")
    {
        return IvyHttpHelper.Instance.MakeRequest(GetUrl(RequestCommand.PullList), data =>
        {
            if (listener != null)
            {
                if (!string.IsNullOrEmpty(data))
                {
                    listener(data);
                }
                else
                {
                    listener(null);
                }
            }
        }, GetUrlDic(RequestCommand.PullList, rankTag: rankTag, startIdx: startIdx, endIdx: endIdx, month: month, week: week, day: day));
    }

    /// <summary>
    /// infoJsonStr travels as the info field and is dropped if empty; the period arguments follow
    /// GetUrlDic's month-week-day precedence.
    /// </summary>
    public Coroutine SubmitScore(string rankTag, int score, string infoJsonStr, Action<string> listener, string month = "", string week = "", string day = "")
    {
        return IvyHttpHelper.Instance.MakeRequest(GetUrl(RequestCommand.PushScore), data =>
        {
            if (listener != null)
            {
                listener(data);
            }
        }, GetUrlDic(RequestCommand.PushScore, info: infoJsonStr, rankTag: rankTag, score: score, month: month, week: week, day: day));
    }

    public Coroutine SubmitName(string name, Action<string> listener)
    {
        return IvyHttpHelper.Instance.MakeRequest(GetUrl(RequestCommand.UpdateUserName), data =>
        {
            if (listener != null)
            {
                listener(data);
            }
        }, GetUrlDic(RequestCommand.UpdateUserName, info: name));
    }

    /// <summary>
    /// Builds a profile JSON with fixed field values and the name serialized by MiniJSON, so quotes
    /// in the name are escaped. It then posts to the same endpoint with the same field layout as
    /// UpdateUserInfo.
    /// </summary>
    public Coroutine RegisterUser(string name, Action<string> listener)
    {
        string json = "{\"c\":\"" + "NOTSET" + "\", \"w\":\"" + "201745" + "\", \"g\":0, \"s\":0, \"b\":0, \"nick\":" + MiniJSONs.Json.Serialize(name) + "}";
        return IvyHttpHelper.Instance.MakeRequest(GetUrl(RequestCommand.UpdateUserInfo), data =>
        {
            if (listener != null)
            {
                listener(data);
            }
        }, GetUrlDic(RequestCommand.UpdateUserInfo, info: json));
    }

    /// <summary>
    /// Sends only when infoStr contains the substring "nick". Otherwise the listener is called with
    /// null immediately and null is returned instead of a coroutine, so callers must handle a null
    /// Coroutine.
    /// </summary>
    public Coroutine UpdateUserInfo(string infoStr, Action<string> listener)
    {
        if (!string.IsNullOrEmpty(infoStr) && infoStr.IndexOf("nick") >= 0)
        {
            return IvyHttpHelper.Instance.MakeRequest(GetUrl(RequestCommand.Register), data =>
            {
                if (listener != null)
                {
                    listener(data);
                }
            }, GetUrlDic(RequestCommand.Register, info: infoStr));
        }
        else
        {
            if (listener != null)
            {
                listener(null);
            }
            return null;
        }
    }

    public string UID
    {
        get { return uid; }
    }
    /// <summary>
    /// Reads the stored device id on every call. If it is empty or equals a fixed marker value, it
    /// falls back to Unity's device identifier, then to a timestamp-based id. The chosen id is
    /// written back through TopRunManager so later calls reuse it.
    /// </summary>
    public string GetUid()
    {
        uid = TopRunManager.GetDeviceUid();
        if (string.IsNullOrEmpty(uid) || uid.Equals("tjb"))
        {
            uid = SystemInfo.deviceUniqueIdentifier;
            if (string.IsNullOrEmpty(uid))
            {
                // Milliseconds since the local-time epoch plus a random integer from 1 to 998,
                // because Range's integer upper bound is exclusive; e.g. 1000000 ms plus 42 gives
                // "1000042".
                uid = ((DateTime.Now - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1))).TotalSeconds * 1000 + UnityEngine.Random.Range(1, 999)).ToString();
            }
            TopRunManager.UpdateDeviceUid(uid);
        }
        return uid;
    }

    /// <summary>
    /// The application id comes from RiseSdk config key 1 and is read fresh for every request.
    /// </summary>
    private string GetAppid()
    {
        string appid = string.Empty;
        appid = RiseSdk.Instance.GetConfig(1);
        return appid;
    }

    #endregion

    #region country
    /// <summary>
    /// Appends ipStr to a fixed lookup address. The listener receives the response text only on
    /// success and is not called at all on error.
    /// </summary>
    public IEnumerator RequestCountryCode(string ipStr, Action<string> listener)
    {
        WWW www = new WWW("http://freegeoip.net/json/" + ipStr);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            if (listener != null)
            {
                listener(www.text);
            }
        }
    }
    /// <summary>
    /// Fetches the device's public IP as plain text. The finally block still calls the listener,
    /// with null, if reading the text throws. On a request error the listener is never called.
    /// </summary>
    public IEnumerator RequestIpAddress(Action<string> listener)
    {
        WWW www = new WWW("http://whatismyip.akamai.com/");
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            string ipStr = null;
            try
            {
                ipStr = www.text;
            }
            finally
            {
                if (listener != null)
                {
                    listener(ipStr);
                }
            }
        }
    }
    #endregion
}
