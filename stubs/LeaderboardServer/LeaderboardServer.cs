// Stand-in for the game's leaderboard server: answers the endpoints that IvyCloud posts to (/index/getname, commit_info, commit,
// upname, mobile_sv, getRecordCount, gettime) from players and scores kept in memory, in the shapes that TopRunManager, RankScreen
// and UpdateMedals parse.
// GET /json/ and /json/<ip> stand in for the geo-IP service that IvyCloud.RequestCountryCode asks (no IP table is kept here):
// the ip and the country in GEOIP_COUNTRY (default US).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

public class LeaderboardServer
{
	/// <summary>
	/// One player's best score on one board. seq orders equal scores: who reached the score first ranks higher.
	/// </summary>
	class Entry
	{
		public string uid;
		public int score;
		public long seq;
	}

	static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	// "appid|uid" -> the player's info JSON string (c, w, g, s, b, nick), as the client sent it.
	readonly Dictionary<string, string> players = new Dictionary<string, string>();
	// "appid|tag|period" -> the best score of each player on that board.
	readonly Dictionary<string, List<Entry>> boards = new Dictionary<string, List<Entry>>();
	readonly object gate = new object();
	long seq;
	HttpListener listener;

	public int Port { get; private set; }

	public string Url
	{
		get { return "http://127.0.0.1:" + Port + "/"; }
	}

	/// <summary>
	/// Serves on 127.0.0.1 in the background. Port 0 picks a free port (read it back from Port or Url).
	/// </summary>
	public void Start(int port)
	{
		if (port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		Port = port;
		listener = new HttpListener();
		listener.Prefixes.Add(Url);
		listener.Start();
		Task.Run(Serve);
	}

	public void Stop()
	{
		listener.Close();
	}

	async Task Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync();
			}
			catch (Exception)
			{
				// Stop closed the listener.
				return;
			}
			HttpListenerResponse response = context.Response;
			try
			{
				string path = context.Request.Url.AbsolutePath;
				string reply = path.StartsWith("/json/") ? GeoIp(path.Substring("/json/".Length), context.Request.RemoteEndPoint.Address.ToString())
					: Handle(path, ReadForm(context.Request));
				response.StatusCode = reply == null ? 404 : 200;
				byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "not found");
				response.ContentType = "text/plain; charset=utf-8";
				response.ContentLength64 = bytes.Length;
				response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Leaderboard request failed: " + e.Message);
				response.StatusCode = 500;
			}
			response.Close();
		}
	}

	/// <summary>
	/// The geo-IP answer for the ip asked for, or the caller's when none is.
	/// </summary>
	static string GeoIp(string ip, string caller)
	{
		JsonObject answer = new JsonObject();
		answer["ip"] = ip == "" ? caller : ip;
		answer["country_code"] = Environment.GetEnvironmentVariable("GEOIP_COUNTRY") ?? "US";
		return answer.ToJsonString();
	}

	/// <summary>
	/// The request handling itself: path is the URL path (e.g. "/index/commit"), form the posted fields. Null for an unknown path.
	/// </summary>
	public string Handle(string path, IDictionary<string, string> form)
	{
		string appid = Field(form, "appid");
		string uid = form.ContainsKey("uuid") ? Field(form, "uuid") : Field(form, "uid");
		string key = appid + "|" + uid;
		string info;
		lock (gate)
		{
			switch (path.Replace("//", "/").TrimEnd('/'))
			{
				case "/index/gettime":
					// Unix time in seconds, as plain digits.
					return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
				case "/index/getname":
					if (!players.TryGetValue(key, out info))
					{
						return Status(0, "User not found");
					}
					// The client keeps what lies between "=> " and the last three characters.
					return "Array\n(\n    [info] => " + info + "\n)\n";
				case "/index/commit_info":
					info = Field(form, "info");
					if (!IsObject(info))
					{
						return Status(0, "Info is not a JSON object");
					}
					players[key] = info;
					return Status(1, "Info saved");
				case "/index/upname":
					if (!players.TryGetValue(key, out info))
					{
						return Status(0, "User not found");
					}
					JsonObject changed = JsonNode.Parse(info).AsObject();
					changed["nick"] = Field(form, "nick");
					players[key] = changed.ToJsonString(jsonOptions);
					return Status(1, "Name saved");
				case "/index/commit":
					return Commit(form, key, uid);
				case "/index/mobile_sv":
					return List(form, key, uid);
				case "/index/getRecordCount":
					return Board(form).Count.ToString();
			}
		}
		return null;
	}

	/// <summary>
	/// Keeps the player's best score on the board: status 1 for a new best, 2 for a score not above the one kept, 0 for a refusal.
	/// </summary>
	string Commit(IDictionary<string, string> form, string key, string uid)
	{
		int score;
		if (!int.TryParse(Field(form, "score"), out score))
		{
			return Status(0, "Score is not a number");
		}
		string info = Field(form, "info");
		if (info != "")
		{
			if (!IsObject(info))
			{
				return Status(0, "Info is not a JSON object");
			}
			players[key] = info;
		}
		if (!players.ContainsKey(key))
		{
			return Status(0, "User not found");
		}
		List<Entry> board = Board(form);
		Entry entry = board.Find(e => e.uid == uid);
		if (entry == null)
		{
			board.Add(new Entry { uid = uid, score = score, seq = ++seq });
			return Status(1, "Score saved");
		}
		if (score <= entry.score)
		{
			return Status(2, "Score not above the best kept");
		}
		entry.score = score;
		entry.seq = ++seq;
		return Status(1, "Score saved");
	}

	/// <summary>
	/// Ranks start to end-1 (0-based, end excluded), preceded by the asking player's own entry (r -1 and s 0 without a score yet).
	/// Each entry is {"r":rank,"s":score,"i":"info JSON string"}. Status 1 when a range past the first rank holds nobody.
	/// </summary>
	string List(IDictionary<string, string> form, string key, string uid)
	{
		string info;
		if (!players.TryGetValue(key, out info))
		{
			return Status(0, "User not found");
		}
		List<Entry> ranked = Board(form).OrderByDescending(e => e.score).ThenBy(e => e.seq).ToList();
		int start = Math.Max(0, Number(form, "start", 0));
		int end = Math.Min(ranked.Count, Number(form, "end", 20));
		if (start > 0 && start >= end)
		{
			return Status(1, "No data after your rank");
		}
		int own = ranked.FindIndex(e => e.uid == uid);
		List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
		rows.Add(Row(own >= 0 ? own + 1 : -1, own >= 0 ? ranked[own].score : 0, info));
		for (int i = start; i < end; i++)
		{
			rows.Add(Row(i + 1, ranked[i].score, players[Field(form, "appid") + "|" + ranked[i].uid]));
		}
		return JsonSerializer.Serialize(rows, jsonOptions);
	}

	/// <summary>
	/// One board per app, rank tag and period: the month, week or day sent (the client sends at most one), else all time.
	/// </summary>
	List<Entry> Board(IDictionary<string, string> form)
	{
		string period = "all";
		foreach (string unit in new[] { "month", "week", "day" })
		{
			if (Field(form, unit) != "")
			{
				period = unit + " " + Field(form, unit);
				break;
			}
		}
		string key = Field(form, "appid") + "|" + Field(form, "tag") + "|" + period;
		List<Entry> board;
		if (!boards.TryGetValue(key, out board))
		{
			board = new List<Entry>();
			boards[key] = board;
		}
		return board;
	}

	static Dictionary<string, object> Row(int rank, int score, string info)
	{
		return new Dictionary<string, object> { { "r", rank }, { "s", score }, { "i", info } };
	}

	static string Status(int status, string msg)
	{
		return JsonSerializer.Serialize(new Dictionary<string, object> { { "status", status }, { "msg", msg } }, jsonOptions);
	}

	static string Field(IDictionary<string, string> form, string name)
	{
		string value;
		return form.TryGetValue(name, out value) && value != null ? value : "";
	}

	static int Number(IDictionary<string, string> form, string name, int fallback)
	{
		int value;
		return int.TryParse(Field(form, name), out value) ? value : fallback;
	}

	static bool IsObject(string json)
	{
		try
		{
			return json != "" && JsonNode.Parse(json) is JsonObject;
		}
		catch (JsonException)
		{
			return false;
		}
	}

	/// <summary>
	/// The posted fields, url-encoded (what WWWForm sends).
	/// </summary>
	static Dictionary<string, string> ReadForm(HttpListenerRequest request)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
		foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			form[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return form;
	}
}
