/*
 * Singleton that sends leaderboard and account calls to a cloud service and keeps one RequestData
 * entry per command in requestDataForWWW. Score, name, info and list calls made before the device
 * is registered are parked as waiting entries. Update replays them once no GetUserName or Register
 * entry remains, and drops non-waiting entries older than outTime. Pending score, name and info
 * values go to PlayerPrefs before sending and are deleted only on a success status, so Start
 * resends them on the next launch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TopRunManager : MonoBehaviour {
	private static TopRunManager _instance;

	/// <summary>
	/// Creates a GameObject carrying this component on first access; Unity runs Awake inside
	/// AddComponent, so the list and registration flag are ready before the getter returns.
	/// </summary>
	public static TopRunManager Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject ("TopRunManager");
				_instance = go.AddComponent<TopRunManager> ();
			}
			return _instance;
		}
	}

	private const float outTime = 30f;
	public  long serverTime; 

	/// <summary>
	/// Bookkeeping for one sent or parked request: its coroutine, the time it was started or
	/// restarted, and, when waiting is set, the arguments Request needs to call the public method
	/// again.
	/// </summary>
	[System.Serializable ]
	public class RequestData {
		public IvyCloud.RequestCommand command;
		public Coroutine coroutine;
		public float time;
		public bool waiting;
		public Action<string> listener;
		public string name;
		public string info;
		public int score;
		public int start;
		public int end;
		public string month;
		public string week;
		public string day;

		public RequestData(IvyCloud.RequestCommand command , Coroutine coroutine){
			this.command = command;
			this.coroutine = coroutine;
			this.time = RealTimeTracker.time;
			this.waiting = false;
		}

		public void Restart(Coroutine coroutine , float time){
			this.coroutine = null;
			this.coroutine = coroutine;
			this.time = time;
		}

		public void Clear(){
			IvyHttpHelper.Instance.StopCoroutine (this.coroutine);
			this.coroutine = null;
		}
		/// <summary>
		/// True once a non-waiting entry is older than outTime; e.g. started at 100 with outTime
		/// 30, it expires once the tracker passes 130. Waiting entries never expire here.
		/// </summary>
		public bool Check(float outTime){
			return !waiting && (time + outTime < RealTimeTracker.time);
		}
		/// <summary>
		/// Parks the request by storing its replay arguments and setting waiting. For PushScore and
		/// PullList the leaderboard tag travels in info.
		/// </summary>
		public void Wait(Action<string> callback ,string name = null ,  string info = null , int score = 0 , int start = 0 , int end = 0 , string month = "" , string week = "" , string day = ""){
			this.name = name;
			this.info = info;
			this.score = score;
			this.listener = callback;
			this.start = start;
			this.end = end;
			this.waiting = true;
			this.month = month;
			this.week = week;
			this.day = day;
		}
	}

	private List<RequestData> requestDataForWWW;

	private int max;

	/// <summary>
	/// Loads the saved registration flag, then asks for the cloud user name; GetUserNameListener
	/// decides whether to register.
	/// </summary>
	void Awake(){
		max = 8;
		requestDataForWWW = new List<RequestData> ();
		hasRegister = PlayerPrefs.GetInt("NetRegister" , 0) == 0 ? false : true;
		RequestCloudName(null);
	}

	void Start(){
		// Resends a score, name or info left in PlayerPrefs by a send that never got a success
		// reply. The score is stored XORed with 9722 and XORed again here, which restores the
		// original value.
		if (PlayerPrefs.HasKey ("Week")) {
			PushScore (PlayerPrefs.GetString ("LeaderboardTag"), PlayerPrefs.GetInt ("Score", 9722) ^ 9722, string.Empty, string.Empty, PlayerPrefs.GetString ("Week"), null, null);
		}
		if (PlayerPrefs.HasKey ("UserName")) {
			UpdateUserName (PlayerPrefs.GetString ("UserName"), null);
		}
		if (PlayerPrefs.HasKey ("UserInfo")) {
			UpdateUserInfo (PlayerPrefs.GetString ("UserInfo"), null);
		}
	}

	/// <summary>
	/// Returns the stored id, or stores and returns a fixed default when none exists.
	/// </summary>
	public static string GetDeviceUid(){
		if (PlayerPrefs.HasKey ("DeviceUid")) {
			return PlayerPrefs.GetString ("DeviceUid");
		}
		PlayerPrefs.SetString ("DeviceUid", "tjb");
		return "tjb";
	}
	public static void UpdateDeviceUid(string uid){
		PlayerPrefs.SetString ("DeviceUid", uid);
	}

	public void RequestCountryCode(Action<string> listener = null){
		// Combining with += runs the caller's delegate first, then the manager's listener; a null
		// caller delegate leaves just the manager's listener. This request gets no RequestData
		// entry.
		listener  += RequestCountryCodeListener;
		StartCoroutine (IvyCloud.Instance.RequestCountryCode (null, listener));
	}
	public void GetServerTime(Action<string> listener = null){
		// The old coroutine is stopped here because ResetRequestData restarts a GetServerTime
		// entry without stopping it.
		RequestData data = FindRequesetData (IvyCloud.RequestCommand.GetServerTime);
		if (data != null) {
			if (data.coroutine != null) {
				IvyHttpHelper.Instance.StopCoroutine (data.coroutine);
			}
		}
		listener += GetServerTimeListener;
		ResetRequestData (IvyCloud.RequestCommand.GetServerTime, IvyCloud.Instance.RequestServerSecTime (listener));
	}
	public void GetLeaderBoardCount(string rankTag ,  Action<string> listener = null ,string month = "" , string week = "" , string day = ""){
		RequestData data = FindRequesetData (IvyCloud.RequestCommand.GetListCount);
		if (data != null) {
			if (data.coroutine != null) {
				IvyHttpHelper.Instance.StopCoroutine (data.coroutine);
			}
		}
		listener += GetLeaderBoardCountListener;
		ResetRequestData (IvyCloud.RequestCommand.GetListCount, IvyCloud.Instance.RequestLeaderBoardCount (rankTag, listener , month , week , day));
	}

	public void Register(string name , Action<string> listener = null){
		listener  += RegisterListener;
		ResetRequestData (IvyCloud.RequestCommand.Register, IvyCloud.Instance.RegisterUser (name, listener));
	}

    /// <summary>
    /// Replays a parked request from Update with its stored arguments; if the device is still
    /// unregistered, the called method parks it again.
    /// </summary>
    private void Request(RequestData data) {
        switch (data.command) {
            case IvyCloud.RequestCommand.Register:
                Register(data.info, data.listener);
                break;
            case IvyCloud.RequestCommand.PushScore:
                PushScore(data.info, data.score, string.Empty, data.month, data.week, data.day, data.listener);
                break;
            case IvyCloud.RequestCommand.UpdateUserName:
                UpdateUserName(data.name, data.listener);
                break;
            case IvyCloud.RequestCommand.UpdateUserInfo:
                UpdateUserInfo(data.info, data.listener);
                break;
            case IvyCloud.RequestCommand.PullList:
                PullList(data.info, data.start, data.end, data.month, data.week, data.day, data.listener);
                break;
        }
    }

    public void PushScore(string tag, int highestScore, string info, string month = null, string week = null, string day = null, Action<string> listener = null) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            return;
        }
        // Before registration the name lookup is restarted and the entry is marked waiting so
        // Update can resend it later.
        if (!hasRegister) {
            RequestCloudName();
            ResetRequestData(IvyCloud.RequestCommand.PushScore, null).Wait(listener, null, tag, highestScore, 0, 20, month, week, day);
            return;
        }
        listener += PushScoreListener;
        // Saved before sending so Start can resend after a restart; PushScoreListener deletes
        // these keys only on status 1 or 2.
        PlayerPrefs.SetString("Week", week);
        PlayerPrefs.SetInt("Score", highestScore ^ 9722);
        PlayerPrefs.SetString("LeaderboardTag", tag);
        Coroutine coroutine = IvyCloud.Instance.SubmitScore(tag, highestScore, info, listener, month, week, day);
        if (coroutine != null) {
            // Clears waiting, since a reused entry may still carry it from an earlier parked call;
            // the entry then times out after outTime like other sent requests.
            ResetRequestData(IvyCloud.RequestCommand.PushScore, coroutine).waiting = false;
        }
    }

    public void UpdateUserName(string name, Action<string> listener = null) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            return;
        }
        if (!hasRegister) {
            RequestCloudName();
            ResetRequestData(IvyCloud.RequestCommand.UpdateUserName, null).Wait(listener, name, null, 0, 0, 0, string.Empty, string.Empty, string.Empty);
            return;
        }
        listener += UpdateUserNameListener;
        PlayerPrefs.SetString("UserName", name);
        Coroutine coroutine = IvyCloud.Instance.SubmitName(name, listener);
        if (coroutine != null) {
            ResetRequestData(IvyCloud.RequestCommand.UpdateUserName, coroutine).waiting = false;
        }
    }

    public void UpdateUserInfo(string info, Action<string> listener = null) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            return;
        }
        if (!hasRegister) {
            RequestCloudName();
            ResetRequestData(IvyCloud.RequestCommand.UpdateUserInfo, null).Wait(listener, null, info, 0, 0, 0, string.Empty, string.Empty, string.Empty);
            return;
        }
        listener += UpdateUserInfoListener;
        PlayerPrefs.SetString("UserInfo", info);
        Coroutine coroutine = IvyCloud.Instance.UpdateUserInfo(info, listener);
        if (coroutine != null) {
            ResetRequestData(IvyCloud.RequestCommand.UpdateUserInfo, coroutine).waiting = false;
        }
    }

    /// <summary>
    /// Repeated calls reuse the existing GetUserName entry and refresh its clock and coroutine.
    /// </summary>
    public void RequestCloudName(Action<string> listener = null) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            return;
        }
        listener += GetUserNameListener;
        // Always leaves a GetUserName entry, and while it exists Update holds back every parked
        // request.
        ResetRequestData(IvyCloud.RequestCommand.GetUserName, IvyCloud.Instance.RequestCloudName(listener)).waiting = false;
    }
	
	public void PullList (string tag, int start, int end , string month = null , string week = null , string day = null , Action<string> listener = null){
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}
		if (!hasRegister) {
			RequestCloudName ();
			ResetRequestData (IvyCloud.RequestCommand.PullList , null).Wait (listener, null, tag, 0, start, end, month, week, day);
			return;
		}
		listener += RequestLeaderBoardsListener;
		Coroutine corout = IvyCloud.Instance.RequestLeaderBoardsData (tag, start, end, listener , month , week , day);
		if (corout != null) {
			ResetRequestData (IvyCloud.RequestCommand.PullList, corout).waiting = false;
		}
	}

	public void RequestCountryCodeListener(string s){
		if (string.IsNullOrEmpty (s)) {
			return;
		}
		var dict = MiniJSONs.Json.Deserialize(s) as IDictionary<string, object>;
		if (dict == null || dict.Count < 1) {
			return;
		}
		if (dict.ContainsKey("country_code")) {
            // Stores the country, notifies GameDataInfo and pushes the rebuilt user info to the
            // server.
            GameDataInfo.Instance.TopRunData.Country = (string)dict ["country_code"];
			GameDataInfo.Instance.TopRunDataHasChanged ();
            UpdateUserInfo (GameDataInfo.Instance.TopRunData.ToUserInfo(), null);
		}
	}

	public void GetServerTimeListener(string s){
		Debug.Log ("GetServerTime: "+s);
		RequestData data = FindRequesetData (IvyCloud.RequestCommand.GetServerTime);
		data.Clear ();
	}

	public void GetLeaderBoardCountListener(string s){
		Debug.Log ("GetLeaderBoardCount: "+s);
		RequestData data = FindRequesetData (IvyCloud.RequestCommand.GetListCount);
		data.Clear ();
	}
	/// <summary>
	/// An empty reply means not registered; a reply with "status" is parsed and status 1 marks
	/// success, after which the country code is fetched on the next frame; any other reply is taken
	/// as the player's name. Removing the Register entry at the end lets Update replay parked
	/// requests.
	/// </summary>
	public void RegisterListener(string s){
		if (string.IsNullOrEmpty (s)) {
			hasRegister = false;
		} else if (s.Contains ("\"status\"")) {
			var dict = MiniJSONs.Json.Deserialize (s) as IDictionary<string, object>;
			if (dict == null || dict.Count < 1) {
				hasRegister = false;
			} else if (dict.ContainsKey ("status")) {
				hasRegister = (long)dict ["status"] == 1;
			}
			if (hasRegister) {
				StartCoroutine (AfterRigest ());
			}
		} else {
			GameDataInfo.Instance.TopRunData.playerName = s;
			GameDataInfo.Instance.TopRunDataHasChanged ();
		}
		PlayerPrefs.SetInt ("NetRegister", hasRegister ? 1 : 0);
		var data = FindRequesetData (IvyCloud.RequestCommand.Register);
		if (data == null) {
			return;
		}
		data.Clear ();
		requestDataForWWW.Remove (data);
	}

	IEnumerator AfterRigest(){
		yield return null;
		RequestCountryCode ();
	}

	
	/// <summary>
	/// Stops the coroutine but keeps the entry, which Update drops after outTime. Status 1 or 2
	/// records the weekly best and deletes the saved pending score so Start stops resending it.
	/// </summary>
	public void PushScoreListener(string msg){
		RequestData data = FindRequesetData (IvyCloud.RequestCommand.PushScore);
		data.Clear ();
		if (string.IsNullOrEmpty (msg)) {
			return;
		}
		IDictionary<string, object> dict = MiniJSONs.Json.Deserialize (msg) as IDictionary<string, object>;
		if (dict == null || dict.Count < 1) {
			return;
		}
		if (dict.ContainsKey ("status")) {
			if ((long)dict ["status"] == 1 || (long)dict ["status"] == 2) {
				GameDataInfo.Instance.SetWeeklyHighestScore ();
				PlayerPrefs.DeleteKey ("Week");
				PlayerPrefs.DeleteKey ("Score");
				PlayerPrefs.DeleteKey ("LeaderboardTag");
			}
		}
	}
	
	public void UpdateUserNameListener(string msg){
		RequestData data = FindRequesetData (IvyCloud.RequestCommand.UpdateUserName);
		data.Clear ();
		if (string.IsNullOrEmpty (msg)) {
			return;
		}
		IDictionary<string, object> dict = MiniJSONs.Json.Deserialize (msg) as IDictionary<string, object>;
		if (dict == null || dict.Count < 1) {
			return;
		}
		if (dict.ContainsKey("status") && (long)dict ["status"] == 1) {
			PlayerPrefs.DeleteKey ("UserName");
			PlayerPrefs.SetInt ("UpdateUserName", 1);
		}
	}
	public void UpdateUserInfoListener(string msg){
		RequestData data = FindRequesetData (IvyCloud.RequestCommand.UpdateUserInfo);
		data.Clear ();
		if (string.IsNullOrEmpty (msg)) {
			return;
		}
		IDictionary<string, object> dict = MiniJSONs.Json.Deserialize (msg) as IDictionary<string, object>;
		if (dict == null || dict.Count < 1) {
			return;
		}
		if (dict.ContainsKey("status") && (long)dict ["status"] == 1) {
			PlayerPrefs.DeleteKey ("UserInfo");
			PlayerPrefs.SetInt ("UpdateUserInfo", 1);
		}
	}

	/// <summary>
	/// Removing the entry unblocks Update. A reply without "nick", or whose embedded JSON fails to
	/// parse, leads to Register with the current player name; a parsed profile marks the device
	/// registered, fills TopRunData and asks for the country when it reads NOTSET.
	/// </summary>
	public void GetUserNameListener(string s){
		RequestData data = FindRequesetData (IvyCloud.RequestCommand.GetUserName);
		if (data == null) {
			return;
		}
		data.Clear ();
		requestDataForWWW.Remove (data);
		bool res = true;
		if (string.IsNullOrEmpty (s) || !s.Contains("nick")) {
			res = false;
		}
		if (res) {
			int startIndex = 0;
			// Copies from three characters past the start of "=>" and drops the last three
			// characters; e.g. with "=>" at index 10 in a 50-character reply, startIndex is 14 and
			// the copy runs from index 13 for 34 characters.
			startIndex = s.IndexOf ("=>")+4;
			string json = new string (s.ToCharArray (), startIndex-1, s.Length - startIndex-2);
			IDictionary<string, object> dict = MiniJSONs.Json.Deserialize (json) as IDictionary<string, object>;
			if (dict == null || dict.Count < 1) {
				res = false;
			}
			hasRegister = res;
			PlayerPrefs.SetInt ("NetRegister", hasRegister ? 1 : 0);
			if (res) {
				GameDataInfo.Instance.TopRunData.PopulateFromJson(dict);
				if ("NOTSET".Equals(GameDataInfo.Instance.TopRunData.Country)){
					RequestCountryCode ();
				}
			} else {
				Register (GameDataInfo.Instance.TopRunData.playerName);
			}
		} else {
            Register(GameDataInfo.Instance.TopRunData.playerName);
		}
	}
	
	/// <summary>
	/// A reply without "status" is read as a JSON array whose first object holds, under "i", a
	/// second JSON string; when that inner object's "c" is NOTSET the country code is requested.
	/// </summary>
	public void RequestLeaderBoardsListener(string s){
		var data = FindRequesetData (IvyCloud.RequestCommand.PullList);
		data.Clear ();
		if (!string.IsNullOrEmpty (s) && !s.Contains ("\"status\"")) {
			IList<object> dict = MiniJSONs.Json.Deserialize (s) as IList<object>;
			if (dict == null || dict.Count <= 0) {
				return;
			}
			IDictionary<string, object> d = dict [0] as IDictionary<string, object>;
			if (d == null || d.Count <= 0) {
				return;
			}
			if (d.ContainsKey ("i")) {
				IDictionary<string, object> d1 = MiniJSONs.Json.Deserialize((string) d["i"]) as IDictionary<string, object>;
				if (d1 == null || d1.Count < 1) {
					return;
				}
				if (d1.ContainsKey ("c")) {
					if ("NOTSET".Equals((string)d1 ["c"])){
						RequestCountryCode ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Keeps one entry per command. New entries switch the Update loop on. GetServerTime and
	/// GetUserName entries get the new coroutine and clock without stopping the old coroutine or
	/// setting isActive; other commands stop the old coroutine first. The waiting flag is left as
	/// it was, so callers set it.
	/// </summary>
	public RequestData ResetRequestData(IvyCloud.RequestCommand command , Coroutine coroutine){
		RequestData data = FindRequesetData (command);
		if (data == null) {
			data = new RequestData (command, coroutine);
			requestDataForWWW.Add (data);
			isActive = true;
		} else if (data.command == IvyCloud.RequestCommand.GetServerTime || data.command == IvyCloud.RequestCommand.GetUserName) {
			data.Restart(coroutine , RealTimeTracker.time);
			return data;
		} else {
			if (data.coroutine != null) {
				IvyHttpHelper.Instance.StopCoroutine (data.coroutine);
			}
			data.Restart(coroutine , RealTimeTracker.time);
			isActive = true;
		}
		return data;
	}

	public RequestData FindRequesetData(IvyCloud.RequestCommand command){
		for (int i = 0; i < requestDataForWWW.Count; i++) {
			if (requestDataForWWW [i].command == command) {
				return requestDataForWWW [i];
			}
		}
		return null;
	}

	private bool hasRegister;
	private bool isActive;

	/// <summary>
	/// Parked requests are replayed only while neither a GetUserName nor a Register entry exists,
	/// so they wait until registration settles.
	/// </summary>
	void Update(){
		if (!isActive) {
			return;
		}
		tempData = FindRequesetData (IvyCloud.RequestCommand.GetUserName);
		if (tempData == null) {
			tempData = FindRequesetData (IvyCloud.RequestCommand.Register);
		}
		if (tempData == null) {
			for (int i = 0; i < requestDataForWWW.Count; i++) {
				RequestData data = requestDataForWWW [i];
				if (data.waiting) {
					Request (data);
				}
			}
		}
		// Walks backwards so RemoveAt does not skip the following entry.
		for (int i = requestDataForWWW.Count - 1; i >= 0; i--) {
			if (requestDataForWWW [i].Check (outTime)) {
				if (requestDataForWWW [i].coroutine != null) {
					IvyHttpHelper.Instance.StopCoroutine (requestDataForWWW [i].coroutine);
				}
				requestDataForWWW.RemoveAt (i);
			}
		}
		// Stops the per-frame work once the list is empty; the next new entry sets isActive again.
		if (requestDataForWWW.Count <= 0) {
			isActive = false;
		}
	}

	private RequestData tempData;
}
