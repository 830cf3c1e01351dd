using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The leaderboard week. RankWeekString is the ISO year and week number, "201745" for week 45 of
/// 2017, taken from the server's clock once it has answered and from the local clock before.
/// </summary>
public static class DateManager
{
	public static string RankWeekString { get; private set; }

	/// <summary>
	/// Server time minus local time, added to the local clock once the server has answered.
	/// </summary>
	private static TimeSpan _serverOffset = TimeSpan.Zero;

	private static Dictionary<string, Action<string>> _serverTimeCallBacks = new Dictionary<string, Action<string>>();

	private static DateTime Now
	{
		get { return DateTime.UtcNow + _serverOffset; }
	}

	/// <summary>
	/// Sets the week from serverSeconds (Unix seconds; 0 takes the current clock). With
	/// askServer it first asks the server time and then runs the callbacks.
	/// </summary>
	public static void SetRankWeekString(int serverSeconds, bool askServer)
	{
		if (serverSeconds > 0)
		{
			_serverOffset = DateTimeOffset.FromUnixTimeSeconds(serverSeconds).UtcDateTime - DateTime.UtcNow;
		}
		DateTime now = Now;
		RankWeekString = string.Format("{0}{1:D2}", ISOWeek.GetYear(now), ISOWeek.GetWeekOfYear(now));
		if (askServer)
		{
			TopRunManager.Instance.GetServerTime(OnServerTime);
		}
	}

	/// <summary>
	/// Runs once the server time has come back; a callback under the same name replaces the
	/// earlier one.
	/// </summary>
	public static void AddServerTimeCallBack(string name, Action<string> callback)
	{
		_serverTimeCallBacks[name] = callback;
	}

	/// <summary>
	/// The reply is Unix seconds as plain digits; without a usable reply the week stays on the
	/// clock already known. "PullList" gets the week's high score list for its callback; any other
	/// callback gets the reply.
	/// </summary>
	private static void OnServerTime(string reply)
	{
		long seconds;
		if (!string.IsNullOrEmpty(reply) && long.TryParse(reply.Trim(), out seconds))
		{
			TopRunManager.Instance.serverTime = seconds;
			SetRankWeekString((int)seconds, false);
		}
		var callBacks = new Dictionary<string, Action<string>>(_serverTimeCallBacks);
		_serverTimeCallBacks.Clear();
		foreach (var pair in callBacks)
		{
			if (pair.Key == "PullList")
			{
				TopRunManager.Instance.PullList("Highscore", 0, 20, string.Empty, RankWeekString, string.Empty, pair.Value);
			}
			else
			{
				pair.Value(reply);
			}
		}
	}

	/// <summary>
	/// Time left until the week ends (Monday 00:00 UTC), hours not wrapped at a day, e.g.
	/// "101:05:09 LEFT".
	/// </summary>
	public static string TopRunRemainTimeToString()
	{
		DateTime now = Now;
		DateTime weekEnd = ISOWeek.ToDateTime(ISOWeek.GetYear(now), ISOWeek.GetWeekOfYear(now), DayOfWeek.Monday).AddDays(7);
		TimeSpan left = weekEnd - now;
		return string.Format("{0:00}:{1:00}:{2:00} LEFT", (int)left.TotalHours, left.Minutes, left.Seconds);
	}
}
