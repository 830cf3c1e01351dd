/*
 * Plays races against two ghosts and checks the ghost data that feeds them, taken from the files
 * in the save's Races folder or from records on a Parse server kept in a file of the test's own.
 * Start gives each test a fresh save, an emptied Parse store and the tutorial flags set, then
 * waits for the ghost files to be copied. Seed adds other players' records to the store, and
 * Records counts them. StartRace goes from the menu through the searching screen to the in-game
 * screen; the tests then drive the race with frames, swipes and taps.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Parse;
using UnityEngine;
using Xunit;

// Races against two ghosts, race records on Parse.
[Collection("engine")]
public class RaceTests
{
	static string Top()
	{
		return UIScreenController.Instance.GetTopScreenName();
	}

	/// <summary>A new start of the game with the tutorial done (its character screen prompt seen), the ghost files copied and an empty Parse server (a file of the test's own).</summary>
	static string Start()
	{
		string save = Play.Start();
		// The Parse store keeps its data in the file this variable names, here inside the test's
		// save folder.
		System.Environment.SetEnvironmentVariable("GAME_PARSE_FILE", Path.Combine(save, "parse.json"));
		ParseStore.Reset();
		GameDataInfo.Instance.tutorialCompleted = true;
		GameDataInfo.Instance.hasShownPlayerMenuPopup = true;
		// Races need the ghost files, so the start waits until their copy is flagged done.
		Assert.True(Host.FramesUntil(() => PlayerPrefs.GetInt("CopyStreamingToPersistent") == 1));
		return save;
	}

	/// <summary>Another player with a record of the race.</summary>
	static void Seed(string name, int time)
	{
		ParseUser user = new ParseUser { Username = name, Password = "x" };
		user["Country"] = "SE";
		ParseObject po = new ParseObject("Race1");
		po["user"] = user;
		po["characterType"] = 2;
		po["themeId"] = 0;
		po["time"] = time;
		// Each node is stored as its own JSON string.
		po["nodes"] = new List<object> { new SingleRaceHandleData.Node(2f, SingleRaceHandleData.Type.SwipeUp).ToJson() };
		po.SaveAsync();
	}

	static int Records()
	{
		// Result blocks until the count finishes.
		return ParseObject.GetQuery("Race1").CountAsync().Result;
	}

	static void StartRace()
	{
		Host.Run("send MainMenuUI TapAthleticsStartOnClick");
		Assert.Equal("SearchingUI", Top());
		Assert.True(Host.FramesUntil(() => Top() == "IngameUI"));
	}

	[Fact]
	public void RaceFromSearchToResultRowsInFinishOrder()
	{
		string races = Path.Combine(Start(), "Races");
		// The copied ghosts are replaced by two of known times. A file name holds the ghost's slot
		// and its milliseconds as seven digits, so 20000 is written 0020000.
		foreach (string f in Directory.GetFiles(races)) File.Delete(f);
		File.WriteAllText(Path.Combine(races, "time1_0020000"), "{\"character\":1,\"themeId\":0,\"nodes\":[{\"time\":1.5,\"type\":2}],\"playerName\":\"Fast\",\"coutryCode\":\"SE\",\"time\":20000}");
		File.WriteAllText(Path.Combine(races, "time2_0090000"), "{\"character\":2,\"themeId\":0,\"nodes\":[],\"playerName\":\"Slow\",\"coutryCode\":\"FR\",\"time\":90000}");

		StartRace();
		Host.Run("frames 120");
		// The player's swipe right becomes the recorded run's only node.
		Host.Run("swipe right");
		Assert.Equal(0, RaceManager.Instance.Character1.lane);
		Assert.Equal(SingleRaceHandleData.Type.SwipeRight, Record.Instance.data.nodes.Single().type);
		// The player's marker on the progress bar sits at a tenth of the distance run.
		Assert.Equal(Character.Instance.z / 10f, Host.Find("RaceProgress/Mine").transform.localPosition.x, 0);
		// Second place, behind the 20-second ghost.
		Assert.Contains("RaceProgress/Place: \"2\"", Host.Show());
		Assert.Contains("Nameplate0/Name: \"Fast\"", Host.Show());

		// The race gets up to 4000 frames to end; the player's time lands between 30 and 40
		// seconds.
		Assert.True(Host.FramesUntil(() => Top() == "RaceGameoverUI", 4000));
		Assert.InRange(Record.Instance.RaceTime, 30f, 40f);
		string show = Host.Show();
		int ms = Record.Instance.data.time;
		Assert.Contains("Row0/Time: \"00:20:000\"", show);
		Assert.Contains("Row0/Name: \"Fast\"", show);
		// Rows follow finish time. A time prints as 00, whole seconds and milliseconds: 20000 ms
		// gives 00:20:000 and 34567 ms would give 00:34:567. The player's own row is yellow, and
		// the run is saved as one Parse record.
		Assert.Contains(string.Format("Row1/Time: \"00:{0:00}:{1:000}\"", ms / 1000, ms % 1000), show);
		Assert.Contains("Row1/Name: \"" + ParseController.Instance.User.Username + "\"", show);
		Assert.Contains("Row2/Name: \"Slow\"", show);
		Assert.Equal(Color.yellow, Host.Find("Row1/Name").GetComponent<UILabel>().color);
		Assert.True(Host.FramesUntil(() => Records() == 1));
	}

	[Fact]
	public void ParseRegistersSavesLoadsGhostAndPicksTwoOpponents()
	{
		Start();
		// Clearing the private singleton makes the next Instance read build a new controller.
		FieldInfo instance = typeof(ParseController).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
		instance.SetValue(null, null);
		ParseController parse = ParseController.Instance;
		// The network drops: the account lookup fails, and the sign-in ends unregistered instead of waiting for ever.
		Application.internetReachability = NetworkReachability.NotReachable;
		Game.Instance.StartCoroutine(parse.SignOrLoggin());
		Assert.True(Host.FramesUntil(() => parse.User != null && !parse.IsInWaiting()));
		Assert.False(parse.HasRegister);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Game.Instance.StartCoroutine(parse.SignOrLoggin());
		Assert.True(Host.FramesUntil(() => parse.HasRegister && !parse.IsInWaiting()));
		string name = parse.User.Username;
		// The country, the node and the time set here are what the load at the end must give back.
		GameDataInfo.Instance.TopRunData.Country = "FR";
		SingleRaceHandleData mine = Record.Instance.data;
		mine.Init();
		mine.AddNode(1.25f, SingleRaceHandleData.Type.SwipeLeft);
		mine.time = 36000;
		bool saved = false;
		mine.SetToParseObject(Record.Instance.RankTag, t => saved = true);
		Assert.True(Host.FramesUntil(() => saved));
		// The opponents are the records just before and after mine by time, not by when they were saved.
		Seed("Ana", 33000);
		Seed("Cy", 34000);
		// Sorted by time the records run Ana 33000, Cy 34000, mine 36000, Bo 38000, so the
		// neighbours are Cy before and Bo after, though Cy was saved after Ana.
		Seed("Bo", 38000);

		// As a new start on the device: no session, the same UID, and the server holds what its file kept.
		string file = System.Environment.GetEnvironmentVariable("GAME_PARSE_FILE"), kept = File.ReadAllText(file);
		ParseStore.Reset();
		File.WriteAllText(file, kept);
		// With the controller cleared again, the race signs in anew and must log into the same
		// account rather than register another.
		instance.SetValue(null, null);
		StartRace();
		Assert.Equal(name, ParseController.Instance.User.Username);
		Assert.Same(ParseController.Instance.User, ParseUser.CurrentUser);
		Assert.Equal("Cy", RaceManager.Instance.Character1.data.playerName);
		Assert.Equal("Bo", RaceManager.Instance.Character2.data.playerName);
		Assert.Equal(38000, RaceManager.Instance.Character2.data.time);

		// Without the network the player's name can't be fetched, and the callback still comes.
		SingleRaceHandleData loaded = new SingleRaceHandleData();
		bool done = false;
		ParseObject record = ParseObject.GetQuery("Race1").FirstAsync().Result;
		Application.internetReachability = NetworkReachability.NotReachable;
		// The network is off only for this call: the name lookup fails, yet the callback fires
		// with playerName null.
		loaded.GetFromParseObject(record, t => done = true);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Assert.True(Host.FramesUntil(() => done));
		Assert.Null(loaded.playerName);
		done = false;
		loaded.GetFromParseObject(ParseObject.GetQuery("Race1").FirstAsync().Result, t => done = true);
		Assert.True(Host.FramesUntil(() => done));
		// With the network on, the record gives back the name, country, time and node saved above.
		Assert.Equal(new object[] { name, "FR", 36000, 1.25f, SingleRaceHandleData.Type.SwipeLeft },
			new object[] { loaded.playerName, loaded.coutryCode, loaded.time, loaded.nodes[0].time, loaded.nodes[0].type });
	}

	[Fact]
	public void WithoutNetworkOrThreeRecordsNoParseOpponentsAndCancelGivesNoResults()
	{
		string races = Path.Combine(Start(), "Races");
		NetworkReachability network = Application.internetReachability;
		Application.internetReachability = NetworkReachability.NotReachable;
		try
		{
			// finally restores the network even if the tap throws, since reachability is
			// process-wide.
			Host.Run("send MainMenuUI TapAthleticsStartOnClick");
		}
		finally
		{
			Application.internetReachability = network;
		}
		Assert.Contains("NoNetworkPopup/", Host.Show());
		Assert.Equal("MainMenuUI", Top());
		Host.Run("tap NoNetworkPopup/OkButton");

		// With only two records on the server, the race takes both ghosts from the files. Each
		// ghost's time matches a file named by its slot and seven-digit time, and neither ghost is
		// a Parse player.
		Seed("Ana", 33000);
		Seed("Bo", 38000);
		StartRace();
		SingleRaceHandleData g1 = RaceManager.Instance.Character1.data;
		SingleRaceHandleData g2 = RaceManager.Instance.Character2.data;
		Assert.True(File.Exists(Path.Combine(races, string.Format("time1_{0:D7}", g1.time))));
		Assert.True(File.Exists(Path.Combine(races, string.Format("time2_{0:D7}", g2.time))));
		Assert.DoesNotContain(g1.playerName, new[] { "Ana", "Bo" });

		Host.Run("frames 120");
		// Quitting mid-race clears the ghosts, leaves the game state and returns to the menu. No
		// record is saved, so the count stays 2.
		Host.Run("tap QuitRaceButton");
		Host.Frames(120);
		Assert.True(RaceManager.Instance.Character1 == null);
		Assert.False(Game.Instance.IsInGame.Value);
		Assert.Equal("MainMenuUI", Top());
		Assert.Equal(2, Records());
	}

	[Fact]
	public void GhostFileRoundTripsThroughJson()
	{
		// No scene is needed: the test only reads a ghost file from the project's StreamingAssets.
		SingleRaceHandleData data = new SingleRaceHandleData().Parse(File.ReadAllText(Path.Combine(Application.dataPath, "StreamingAssets", "time101.txt")));
		// Parsing, writing and parsing again must keep every field and each node's JSON unchanged.
		SingleRaceHandleData copy = new SingleRaceHandleData().Parse(data.ToJson());
		Assert.Equal(new object[] { "Leo", "DE", 31500, 1, 15 }, new object[] { copy.playerName, copy.coutryCode, copy.time, copy.character, copy.nodes.Count });
		Assert.Equal(data.nodes.Select(n => n.ToJson()), copy.nodes.Select(n => n.ToJson()));
		// A record on Parse holds each node as its own JSON.
		SingleRaceHandleData.Node node = new SingleRaceHandleData.Node().Parse(copy.nodes[0].ToJson());
		Assert.Equal(2.1f, node.time);
		Assert.Equal(SingleRaceHandleData.Type.SwipeUp, node.type);
	}
}
