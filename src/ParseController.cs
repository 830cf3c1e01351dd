/*
 * Keeps this player's account on a Parse server and reads a time-based ranking from it. A lazily
 * created single instance is the entry point. SignOrLoggin, run as a Unity coroutine, calls Init,
 * waits while the waiting flag is set, then either registers a new user or logs in with the stored
 * password. Task continuations set the shared flags hasRegister, hasLogged and waiting, which
 * callers poll through Check and IsInWaiting. GetAroundMyRanking has to finish first, because
 * CaclTwoOtherPlayer needs its myranking and totalCount to pick two neighbouring records, exposed
 * as PO1 and PO2.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Parse;

/// <summary>
/// このクラスはPersistentプロパティで登録するので、awakeではシングルトンを行わない。
/// lazyによるシングルトンを採用しています
/// </summary>
public class ParseController
{
	public ParseController()
	{
        // Runs once, when the single instance is made; the UID in IvyCloud.Instance.UID is later
        // read by RegisterUser and CheckIfRegister.
        IvyCloud.Instance.GetUid();
        //向こうのプロパティが変わればこちらのプロパティも変わしていく
        GameDataInfo.Instance.TopRunData.onCountryChange += OnCountryChange;
	}

    //指定されるクラスのオブジェクト数を非同期で取ることができます
    public Task<int> GetCountExists(string className,string key)
    {
        var q = new ParseQuery<ParseObject>(className).WhereExists(key);
        return q.CountAsync();
    }

    /// <summary>
    /// GetAroundMyRanking uses this on "time" to turn my own time into the number of faster
    /// records, which is my zero-based rank.
    /// </summary>
    public Task<int> GetCountLessThan(string className, string key,object value)
    {
        var q = new ParseQuery<ParseObject>(className).WhereLessThan(key, value);
        return q.CountAsync();
    }

    public Task<int> GetCountGreaterThan(string className, string key, object value)
    {
        var q = new ParseQuery<ParseObject>(className).WhereGreaterThan(key, value);
        return q.CountAsync();
    }

    public Task<int> GetCountEqalTo(string className, string key, object value)
    {
        var q = new ParseQuery<ParseObject>(className).WhereEqualTo(key, value);
        return q.CountAsync();
    }

    private static ParseController _instance;

    private ParseUser user;
    /// <summary>
    /// has registered parse server
    /// </summary>
    private bool hasRegister;
    /// <summary>
    /// has logging
    /// </summary>
    private bool hasLogged;
    /// <summary>
    /// has records in parse for this player
    /// </summary>
    private ParseObject po;
    private bool result;
    private bool waiting;
    private bool hasInited;
    
    /// <summary>
    /// 获取单例类
    /// </summary>
    public static ParseController Instance
	{
		// The first access builds the instance, so the country subscription in the constructor
		// starts then.
		get
		{
			if (_instance == null)
			{
				//new方法排在第一位,实例化本类，调用构造函数
				_instance=new ParseController();
			}
			
			return _instance;
		}
	}

    public Task RegisterUser(string country = "NOTSET")
    {
        //まずはユーザーネームを作る
        string username = NewUsername();

        user = new ParseUser()
        {
            Username = username,
            Password = Password
        };
        // The Country value is read from TopRunData, so the country argument plays no part in what
        // is stored.
        user["UID"] = IvyCloud.Instance.UID;
        user["Country"] = GameDataInfo.Instance.TopRunData.Country;

        var source = new CancellationTokenSource();
        
        Task t;
        try
        {
            // Cleared only by RegisterContinueWith, which SignOrLoggin attaches to the returned
            // task.
            waiting = true;
            //用戶名重複了: the failure comes in the task, so the retry with a new name runs there
            t = user.SignUpAsync(source.Token).ContinueWith(s =>
            {
                if (!s.IsFaulted)
                {
                    return s;
                }
                // The sign-up is retried once with a fresh name; if that also fails, the returned
                // task is faulted.
                user.Username = NewUsername();
                return user.SignUpAsync();
            }).Unwrap();
        }
        catch //用戶名重複了
        {
            // Handles an exception thrown by SignUpAsync itself before any task exists, and signs
            // up once more with a new name.
            source.Cancel();
            user.Username = NewUsername();

            source = new CancellationTokenSource();
            t = user.SignUpAsync(source.Token);
        }
        
        return t;
    }

    /// <summary>
    /// "Player" and three random two-digit numbers, seeded by the clock
    /// </summary>
    private static string NewUsername()
    {
        // Next(10, 99) gives 10 to 98, so draws of 12, 34 and 56 make "Player123456". Two calls in
        // the same tick get the same seed and the same name.
        var random = new System.Random((int)DateTime.UtcNow.Ticks);
        return "Player" + random.Next(10, 99) + random.Next(10, 99) + random.Next(10, 99);
    }

    private void RegisterContinueWith(Task task)
    {
        waiting = false;
        // A faulted task leaves hasRegister false, so Check keeps reporting that work is needed.
        if (task.IsCompleted)
        {
            if (!task.IsFaulted)
            {
                hasRegister = true;
                hasLogged = true;
                
            }
            else
            {
                hasRegister = false;
            }
        }
    }

    /// <summary>
    /// logging with name and password
    /// </summary>
    /// <param name="name"></param>
    /// <param name="password"></param>
    public void LoggingIn(string name, string password)
    {
        waiting = true;
        // A failed or cancelled login leaves hasLogged false and user unchanged.
        ParseUser.LogInAsync(name, password).ContinueWith((t) =>
        {
            waiting = false;
            if (t.IsFaulted || t.IsCanceled)
            {
                //如果发生错误就是之前没成功登陆过，不操作
            }
            else
            {
                hasLogged = true;
                user = t.Result;
                // If the server copy of the country differs from the local one, the local value is
                // written back to the server.
                if(user.Get<string>("Country") != GameDataInfo.Instance.TopRunData.Country)
                {
                    OnCountryChange(GameDataInfo.Instance.TopRunData.Country);
                }
            }
        });
    }

    /// <summary>
    /// デフォルトでログイン
    /// </summary>
    public void Init(string country = "NOTSET", Action<bool> callback = null)
    {
        // A cached session counts as both registered and logged in, and no server query is made.
        user = ParseUser.CurrentUser;
        hasLogged = hasRegister = user != null;
        waiting = false;
        if (user != null)
        {
            return;
        }

        CheckIfRegister(callback);
    }

    /// <summary>
    /// 检查是否尚未完全登录且不在等待中
    /// </summary>
    /// <returns></returns>
    public bool Check()
    {
        // Example: hasRegister true, hasLogged false and waiting false gives true, meaning
        // SignOrLoggin still has work to do.
        if ((!hasRegister || !hasLogged) && !waiting)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// ParseServer上に登録されるかどうか？
    /// </summary>
    public bool HasRegister
    {
        get
        {
            return hasRegister;
        }
    }

    /// <summary>
    /// parseserverから返事待ち
    /// </summary>
    public bool IsInWaiting()
    {
        return waiting;
    }


    /// <summary>
    /// uid上にアカウントがあるかどうか
    /// </summary>
    /// <param name="callback"></param>
    public void CheckIfRegister(Action<bool> callback = null)
    {
        waiting = true;
        // Looks up any user record carrying this device's UID.
        ParseUser.Query.WhereEqualTo("UID", IvyCloud.Instance.UID).FindAsync().ContinueWith(t =>
        {
            // Set before the result is read, so a later SignOrLoggin does not call Init again.
            hasInited = true;

            // A failed lookup counts as no account
            var result = t.IsFaulted || t.IsCanceled ? new ParseUser[0] : t.Result;
            foreach (var u in result)
            {
                // Only the first match is kept, and a user that is already set is never replaced.
                if (user == null)
                {
                    user = u;
                }
                else
                {
                    break;
                }
            }
            hasRegister = user != null;
            waiting = false;

            if (callback != null)
            {
                // Runs inside the task continuation, which is not necessarily Unity's main thread.
                callback(hasRegister);
            }
        });
    }


    /// <summary>
    /// ランキング周辺の人数は
    /// </summary>
    private int myranking = -1;
    private int totalCount = -1;
    public void GetAroundMyRanking(string rankTag)
    {
        // Reset to -1 so that values from an earlier call are not mistaken for fresh ones.
        myranking = -1;
        totalCount = -1;
        waiting = true;
        int sum = 0;
        //私の順位: the number of records faster than mine, -1 without a record of mine
        var q = ParseObject.GetQuery(rankTag).WhereEqualTo("user", user);
        // With no record of my own, FirstAsync fails and the rank becomes -1. With five faster
        // times, the rank is 5.
        q.FirstAsync().ContinueWith(r => r.IsFaulted || r.IsCanceled ? Task.FromResult(-1) : GetCountLessThan(rankTag, "time", r.Result.Get<int>("time"))).Unwrap().ContinueWith((t) =>
        {
            if (!t.IsFaulted && !t.IsCanceled)
            {
                myranking = t.Result;
            }
            // The two queries run at once, and the shared counter clears waiting only after both
            // have finished, in either order.
            if (Interlocked.Increment(ref sum) == 2)
            {
                waiting = false;
            }
        });

        //時間があるか、つまりオブジェクト数
        q = ParseObject.GetQuery(rankTag).WhereExists("time");
        q.CountAsync().ContinueWith((t) =>
        {
            if (!t.IsFaulted && !t.IsCanceled)
            {
                totalCount = t.Result;
            }
            if (Interlocked.Increment(ref sum) == 2)
            {
                waiting = false;
            }
        });
    }

    /// <summary>
    /// 上下で選ばれたプレイヤー
    /// </summary>
    private ParseObject po1;
    private ParseObject po2;

    public bool CaclTwoOtherPlayer(string rankTag, int range)
    {
        // A totalCount of -1, from a failed or unfinished count, also returns false.
        if (totalCount < 3)
        {
            return false;
        }

        //記録なし
        if (myranking < 0)
        {
            // With no record of my own, the player is treated as rank 100.
            myranking = 100;
        }

        var pos1 = myranking - range;//ひとつまえの奴
        //0番目はあたし: none before me, so the one after the next
        if (pos1 < 0)
        {
            // With myranking 0 and range 1, pos1 becomes 2.
            pos1 = myranking + range + 1;
        }
        var pos2 = myranking + range;//ひとつあとの奴
        if (pos2 >= totalCount)
        {
            //最後はあたし: none after me, so the one before the previous
            pos2 = myranking < totalCount ? myranking - range - 1 : totalCount - 1;
        }
        //Skip方法でPOの数を判断します
        waiting = true;
        int sum = 0;
        po1 = po2 = null;
        // Records are sorted by ascending time, and Skip(pos1) with Limit(1) fetches the one at
        // that zero-based position.
        var q = ParseObject.GetQuery(rankTag).WhereExists("time").OrderBy("time").Skip(pos1).Limit(1);
        q.FirstAsync().ContinueWith((t) =>
        {
            if (t.IsFaulted || t.IsCanceled)
            {
                //発生してるなら普通のプレイヤーをとる
            }
            else
            {
                if (po1 == null)
                {
                    po1 = t.Result;
                }
            }
            if (Interlocked.Increment(ref sum) == 2)
            {
                waiting = false;
            }
        });
        q = ParseObject.GetQuery(rankTag).WhereExists("time").OrderBy("time").Skip(pos2).Limit(1);
        q.FirstAsync().ContinueWith((t) =>
        {
            if (t.IsFaulted || t.IsCanceled)
            {
                //発生してるなら普通のプレイヤーをとる
            }
            else
            {
                if (po2 == null)
                {
                    po2 = t.Result;
                }
            }
            if (Interlocked.Increment(ref sum) == 2)
            {
                waiting = false;
            }
        });

        // Returns before either query completes; PO1 and PO2 stay null until the continuations
        // run, so callers should poll IsInWaiting.
        return true;
    }

    /// <summary>
    /// ポプトサーバからポプトサーバからcountryってかきかえすたいみんぐ
    /// </summary>
    /// <param name="country"></param>
    private void OnCountryChange(string country)
    {
        if (ParseUser.CurrentUser != null)
        {
            //今にいる所には上書き
            ParseUser.CurrentUser["Country"] = country;
            // The save is started but not awaited, so a failure goes unnoticed here.
            ParseUser.CurrentUser.SaveAsync();
        }
    }
    /// <summary>
    /// Turn an integer number into a char array
    /// In this function, the result array maybe bigger, you need to cut it
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public List<char> _10ChangeTo95(long number)
    {
        List<char> temp = new List<char>();
        //convert from takes 0 - 94 range
        do
        {
            // Each base-95 digit maps to a character from 32 to 126, least significant digit
            // first. For example, 96 gives '!' then '!', and 0 gives a single space.
            char c = (char)(number % 95 + 32);
            temp.Add(c);
            number /= 95;
        } while (number > 0);

        return temp;
    }

    public string GetLast4(List<char> num)
    {
        // Pads the list with '!' up to four entries, then keeps the first four, which are the four
        // lowest digits. For example, 96 gives "!!!!".
        while (num.Count < 4)
        {
            num.Add('!');
        }
        List<char> temp = num.GetRange(0, 4);
        return new string(temp.ToArray());
    }

    /// <summary>
    /// 上下を選びながら、ランキングボードできる
    /// </summary>
    public ParseObject PO1
    {
        get
        {
            return po1;
        }
    }


    /// <summary>
    /// 上下を選びながら、ランキングボードできる
    /// </summary>
    public ParseObject PO2
    {
        get
        {
            return po2;
        }
    }



    public ParseUser User
    {
        get
        {
            return user;
        }
    }

    /// <summary>
    /// This player's own password, made at random on first use and kept in the save
    /// </summary>
    private static string Password
    {
        get
        {
            // On first use, 24 random bytes are stored as 32 Base64 characters, and the same value
            // is returned from then on for sign-up and login.
            if (!PlayerPrefs.HasKey("ParsePassword"))
            {
                byte[] bytes = new byte[24];
                System.Security.Cryptography.RandomNumberGenerator.Create().GetBytes(bytes);
                PlayerPrefs.SetString("ParsePassword", Convert.ToBase64String(bytes));
            }
            return PlayerPrefs.GetString("ParsePassword");
        }
    }

    public IEnumerator SignOrLoggin()
    {
        if (!hasInited)
        {
            Init();
            // Yields one frame at a time until the UID lookup clears waiting.
            while (IsInWaiting())
                yield return null;
        }

        //まだ登録されてない
        if (!hasRegister)
        {
            // RegisterContinueWith clears waiting and sets the flags when sign-up ends.
            RegisterUser().ContinueWith(RegisterContinueWith);
        }
        else//登録された場合
        {
            // Logs in with the username from the cached or looked-up user and the password kept in
            // the save.
            LoggingIn(user.Username, Password);
        }
    }
}
