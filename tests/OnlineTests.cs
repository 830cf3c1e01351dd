/*
 * Runs the online features against a local leaderboard server. Each test gets its own server, the
 * constructor points the game at it through LEADERBOARD_URL, and Dispose puts reachability and the
 * environment back. Ask calls the server's handler directly, so tests can register players, post
 * scores and read boards without the game; Score uses it to fill a week's board. The game side is
 * driven by restarts and frame loops. Registered and Ready wait for registration and for this
 * week's medal check before a test reads ranks or medals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The rank screen, the leaderboard client and the weekly medals, against the server stand-in.
[Collection("engine")]
public class OnlineTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance of the class for each test, so each test begins on a server of
	/// its own.
	/// </summary>
	readonly LeaderboardServer server = new LeaderboardServer();

	public OnlineTests()
	{
		server.Start(0);
		Point(server);
	}

	/// <summary>
	/// The scene and the environment are process-wide, so the network switch and both variables are
	/// reset before the next test.
	/// </summary>
	public void Dispose()
	{
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Environment.SetEnvironmentVariable("LEADERBOARD_URL", null);
		Environment.SetEnvironmentVariable("GAME_HOSTS", null);
		server.Stop();
	}

	static void Point(LeaderboardServer s)
	{
		Environment.SetEnvironmentVariable("LEADERBOARD_URL", "http://127.0.0.1:" + s.Port);
	}

	/// <summary>A start of the game as a new process would make it: the player data loads again from the save.</summary>
	static void Start(bool fresh = true)
	{
		Engine.Quit();
		Play.Start(fresh);
	}

	static TopRunData Me { get { return GameDataInfo.Instance.TopRunData; } }
	static string MyUid { get { return IvyCloud.Instance.GetUid(); } }
	static string Week { get { return DateManager.RankWeekString; } }

	/// <summary>A new player registered; the first start only takes the week of the last medal check from the server.</summary>
	static void Registered()
	{
		Assert.True(Host.FramesUntil(() => PlayerPrefs.GetInt("NetRegister") == 1 && Me.WeekString != "", 1500));
	}

	/// <summary>The medal check of this week done.</summary>
	static void Ready()
	{
		Assert.True(Host.FramesUntil(() => Me.WeekString == Week, 1500));
	}

	string Ask(string path, string uid, params string[] pairs)
	{
		// Every request carries appid 0 and the uid. Pairs are read two at a time as key and
		// value, with a later key replacing an earlier one; an odd count throws on the missing
		// value.
		Dictionary<string, string> form = new Dictionary<string, string> { { "appid", "0" }, { "uid", uid } };
		for (int i = 0; i < pairs.Length; i += 2) form[pairs[i]] = pairs[i + 1];
		return server.Handle("/index/" + path, form);
	}

	/// <summary>A player's score on a week's board; players other than the game's are registered first.</summary>
	void Score(string uid, string week, int score)
	{
		// getname answers an unknown uid with a status. That player is then registered with
		// country FR, the week and its uid as nick before the score commits.
		if (Ask("getname", uid).Contains("\"status\"")) Ask("commit_info", uid, "info", "{\"c\":\"FR\",\"w\":\"" + week + "\",\"nick\":\"" + uid + "\"}");
		Ask("commit", uid, "tag", "Highscore", "week", week, "score", score.ToString());
	}

	static string SlideIn { get { return Scene.uiRoot.Find("SlideIn").GetComponent<UILabel>().text; } }

	[Fact]
	public void NewPlayerRegistersAndADeathPushesTheRunAsWeeklyBest()
	{
		Start();
		Registered();
		Assert.Contains("\"nick\":\"" + Me.playerName + "\"", Ask("getname", MyUid));
		// Past the tutorial track's end, so the hit is a death.
		Host.Run("send MainMenuUI TapEndlessStartOnClick");
		Host.Frames(1800);
		Host.Run("hit train_front");
		int meters = GameStats.Instance.meters;
		Assert.True(meters > 0);
		// The pending push keeps a Week pref until the server accepts it, so the pref's removal
		// marks delivery. The server then ranks the run first with its meters.
		Assert.True(Host.FramesUntil(() => GameDataInfo.Instance.weeklyHighestScore == meters && !PlayerPrefs.HasKey("Week")));
		Assert.StartsWith("[{\"r\":1,\"s\":" + meters + ",", Ask("mobile_sv", MyUid, "tag", "Highscore", "week", Week));
	}

	[Fact]
	public void NewPlayerTakesTheCountryOfTheGeoIpServiceOnThisMachine()
	{
		// GAME_HOSTS sends the geo lookup's host to this server, whose answer becomes the country
		// and is committed to the profile.
		Environment.SetEnvironmentVariable("GAME_HOSTS", "freegeoip.net=127.0.0.1:" + server.Port);
		Start();
		Registered();
		Assert.True(Host.FramesUntil(() => Me.Country == "US" && Ask("getname", MyUid).Contains("\"c\":\"US\""), 1500));
	}

	[Fact]
	public void RankScreenRanksTheWeekWithOwnCellTiersTimeAndMedals()
	{
		Start();
		Registered();
		// p1 to p4 post 100 to 400 and the player posts 250. The board reads 400, 300, 250, 200,
		// 100 with the player third, GOLD heading ranks 1 to 3 and SILVER the rest.
		for (int i = 1; i <= 4; i++) Score("p" + i, Week, 100 * i);
		Score(MyUid, Week, 250);
		GameDataInfo.Instance.tutorialCompleted = true;
		Start(false);
		Ready();
		Host.Run("tap RankButton");
		Assert.Contains("UI Root/RankLoadingPopup/Label", Host.Show());
		Assert.True(Host.FramesUntil(() => !Host.Show().Contains("RankLoadingPopup")));
		string show = Host.Show();
		Assert.Contains("RankScreen/HighScore/MyRank/MyRankCell(Clone)/Rank: \"3\"", show);
		string rows = string.Join(",", Regex.Matches(show, "Table/[^/]+/(Title|Score): \"(.*)\"").Select(m => m.Groups[2].Value));
		Assert.Equal("GOLD,400,300,250,SILVER,200,100", rows);
		Assert.Matches("HighScore/TimeLeft/Time: \"\\d+:\\d\\d:\\d\\d LEFT\"", show);

		Host.Run("tap MedalToggle");
		show = Host.Show();
		Assert.Contains("RankScreen/Medal/Gold: \"0\"", show);
		Assert.DoesNotContain("RankScreen/HighScore", show);

		Host.Run("tap BackButton");
		// Without a network, the rank button opens the no-network popup instead of loading.
		Application.internetReachability = NetworkReachability.NotReachable;
		Host.Run("tap RankButton");
		Assert.Contains("UI Root/NoNetworkPopup/Label", Host.Show());
	}

	[Fact]
	public void LastWeeksRankAwardsItsMedalOnce()
	{
		Start();
		Registered();
		// In week 202001 the player is second behind p1, a gold rank, so the profile's g of 0
		// becomes 1 on the server.
		Score("p1", "202001", 900);
		Score(MyUid, "202001", 500);
		Ask("commit_info", MyUid, "info", "{\"w\":\"202001\",\"g\":0,\"nick\":\"Me\"}");
		// Saving the old week as the last check makes the next start check that week.
		Me.WeekString = "202001";
		GameDataInfo.Instance.TopRunDataHasChanged();
		Start(false);
		Ready();
		Assert.Equal(1, Me.hasGoldMedal);
		Assert.True(Host.FramesUntil(() => Ask("getname", MyUid).Contains("\"g\":1")));
		// The week is recorded, so the next start asks for no list.
		Start(false);
		Assert.Null(TopRunManager.Instance.FindRequesetData(IvyCloud.RequestCommand.PullList));
		Assert.Equal(1, Me.hasGoldMedal);
	}

	[Fact]
	public void MedalTierFollowsTheRankUpToTwenty()
	{
		Start();
		Registered();
		int week = 202010;
		// Each row gives the player's rank in a new week and the expected gold, silver and bronze
		// counts, which add up across weeks. Rank 3 adds gold, 10 adds silver, 20 adds bronze and
		// 21 adds nothing; -1 posts no score. For rank r, r - 1 others score from 999 down and the
		// player scores 1.
		foreach (int[] t in new[] { new[] { -1, 0, 0, 0 }, new[] { 3, 1, 0, 0 }, new[] { 10, 1, 1, 0 }, new[] { 20, 1, 1, 1 }, new[] { 21, 1, 1, 1 } })
		{
			string last = (++week).ToString();
			for (int i = 1; i < t[0]; i++) Score("p" + i, last, 1000 - i);
			if (t[0] > 0) Score(MyUid, last, 1);
			Me.WeekString = last;
			UpdateMedals.UpdateUserInfo();
			Ready();
			Assert.Equal(new[] { t[1], t[2], t[3] }, new[] { Me.hasGoldMedal, Me.hasSliverMedal, Me.hasBronzeMedal });
		}
	}

	[Fact]
	public void RankScreenShowsAStatusReplyAsSlideIn()
	{
		Start();
		Registered();
		// A server that lost its players answers with a status.
		LeaderboardServer lost = new LeaderboardServer();
		lost.Start(0);
		Point(lost);
		UIScreenController.Instance.PushScreen("RankScreen");
		Assert.True(Host.FramesUntil(() => SlideIn == "User not found"));
		Assert.Contains("MyRankCell(Clone)/Rank: \"--\"", Host.Show());
		lost.Stop();
	}

	[Fact]
	public void PushIsKeptForResendUntilStatusOneOrTwo()
	{
		Start();
		Registered();
		LeaderboardServer lost = new LeaderboardServer();
		lost.Start(0);
		Point(lost);
		string reply = null;
		// The new server answers status 0, so the score stays saved for a resend. The saved Score,
		// XORed with 9722, gives back 70.
		TopRunManager.Instance.PushScore("Highscore", 70, string.Empty, string.Empty, Week, string.Empty, s => reply = s);
		Assert.True(Host.FramesUntil(() => reply != null));
		Assert.Contains("\"status\":0", reply);
		Assert.Equal(70, PlayerPrefs.GetInt("Score") ^ 9722);
		lost.Stop();
		Point(server);

		// After a restart against the first server, the kept push is resent and accepted, clearing
		// Week. A lower 50 then gets status 2, is not kept, and the weekly best stays 70.
		Start(false);
		Assert.True(Host.FramesUntil(() => !PlayerPrefs.HasKey("Week")));
		Assert.Equal(70, GameDataInfo.Instance.weeklyHighestScore);
		reply = null;
		TopRunManager.Instance.PushScore("Highscore", 50, string.Empty, string.Empty, Week, string.Empty, s => reply = s);
		Assert.True(Host.FramesUntil(() => reply != null));
		Assert.Contains("\"status\":2", reply);
		Assert.False(PlayerPrefs.HasKey("Week"));
		Assert.Equal(70, GameDataInfo.Instance.weeklyHighestScore);
	}

	[Fact]
	public void RequestBeforeRegistrationWaitsAndIsReplayedOnceRegistered()
	{
		Start();
		// Before registration the rename waits in the request list; once registration completes it
		// is sent, and its pref reaches 1.
		TopRunManager.Instance.UpdateUserName("Zed");
		Assert.True(TopRunManager.Instance.FindRequesetData(IvyCloud.RequestCommand.UpdateUserName).waiting);
		Assert.True(Host.FramesUntil(() => PlayerPrefs.GetInt("UpdateUserName") == 1, 1500));
	}
}
