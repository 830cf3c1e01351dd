/*
 * Drives the game through the Host harness: each test calls Menu to reset to the main menu, then
 * StartRun, then sends taps, swipes, hits and messages and checks character state, stock and which
 * screen or popup is up. The tests share static singletons (Game, Character, GameDataInfo,
 * SaveMeManager), and the xUnit collection keeps them from running in parallel. Menu must come
 * before StartRun in each test, because StartRun taps the menu's play button. Tests that switch
 * off the network or the reward ad restore the setting in a finally block, so later tests run
 * online again.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The endless run, its hits, deaths and revives, and the track behaviours.
[Collection("engine")]
public class RunTests
{
	static Game G { get { return Game.Instance; } }
	static Character C { get { return Character.Instance; } }
	/// <summary>
	/// Name of the screen on top of the UI stack, which the tests use to see where the flow has
	/// reached.
	/// </summary>
	static string Top { get { return UIScreenController.Instance.GetTopScreenName(); } }

	/// <summary>A fresh save at the main menu, the daily popup closed; a finished tutorial and the stock given.</summary>
	static void Menu(bool tutorialDone = true, int keys = 0, int helmets = 0)
	{
		Play.Start();
		Host.Frames(30);
		Host.Run("send \"UI Root\" ClosePopup DailyRewardsPopup");
		// The tutorial flag decides whether the next run lays the tutorial track.
		GameDataInfo.Instance.tutorialCompleted = tutorialDone;
		GameDataInfo.Instance.shouldShowPlayerMenuPopup = false;
		GameDataInfo.Instance.amountOfKeys = keys;
		// Helmets are added to the stored amount, not assigned, so a count left by Play.Start
		// would add to it.
		GameDataInfo.Instance.IncreaseUpgradeAmount(PropType.helmet, helmets);
	}

	/// <summary>Taps start, with a random draw that skips (or shows) the 30% free-reward offer, and waits out the intro.</summary>
	static void StartRun(bool offer = false)
	{
		// Picks the smallest seed whose first System.Random draw falls on the wanted side of 0.3.
		// With offer false the loop stops at the first seed drawing 0.3 or more, and with offer
		// true at the first drawing less. The seed is then passed to UnityEngine.Random.InitState.
		int seed = 0;
		while (new System.Random(seed).NextDouble() < 0.3 != offer) seed++;
		UnityEngine.Random.InitState(seed);
		Host.Run("tap PlayButton");
		// When the offer shows, the run waits for its answer, so the wait for Running is made only
		// without it.
		if (!offer) Assert.True(Host.FramesUntil(() => G.CharacterState == G.Running));
	}

	/// <summary>
	/// Transform.Find returns null for a missing child, so an unknown popup name throws instead of
	/// giving false.
	/// </summary>
	static bool Shown(string popup) { return UIScreenController.Instance.transform.Find(popup).gameObject.activeSelf; }

	static void Crash()
	{
		// A train front hit with no helmet kills on the same step, so no frames are waited before
		// the check.
		Host.Run("hit train_front");
		Assert.True(G.IsDead);
	}

	[Fact]
	public void FirstRunIsTutorialAndSwipesPauseAndResume()
	{
		Menu(false);
		StartRun();
		Assert.Equal("IngameUI", Top);
		Assert.True(G.track.IsRunningOnTutorialTrack);
		Host.Run("swipe left");
		Host.Frames(20);
		// One left swipe moves one lane, 20 units, within 20 frames, and the following guard takes
		// the same x.
		Assert.Equal(-20f, C.x);
		Assert.Equal(C.x, FollowingGuard.Instance.enemies[0].position.x);
		Host.Run("swipe up");
		Assert.True(C.transform.position.y > 0f);
		Host.Run("swipe down");
		Host.Frames(2);
		// A down swipe in the air brings the character to the ground within 2 frames.
		Assert.Equal(0f, C.transform.position.y);
		// Meters are z divided by 8 and rounded. For example z = 100 gives 12.5, which
		// Mathf.RoundToInt rounds to the even 12.
		Assert.Equal(Mathf.RoundToInt(C.z / 8f), G.stats.meters);

		Host.Run("send Game TriggerPause true");
		float z = C.z;
		Host.Frames(30);
		Assert.Equal(z, C.z);
		// The countdown starts at 3 and the run stays frozen while it runs. It shows 2 after 60
		// frames, and after 60 more it is gone and z is moving again.
		Host.Run("send IngameUI/CountDown BegainCountDown 3");
		Host.Frames(60);
		Assert.Contains("IngameUI/CountDown/Number: \"2\"", Host.Show());
		Assert.Equal(z, C.z);
		Host.Frames(60);
		Assert.True(C.z > z);
		Assert.DoesNotContain("CountDown", Host.Show());
	}

	[Fact]
	public void OfflineStartsAtOnceAndTheFreeRewardOfferStartsAfterItsAnswer()
	{
		Menu();
		// Offline, the draw that would show the offer starts the run at once.
		Application.internetReachability = NetworkReachability.NotReachable;
		try
		{
			StartRun(true);
			Assert.Equal("IngameUI", Top);
		}
		finally
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
		// Online, the same draw shows the offer over the main menu, and the run starts only once
		// it is closed.
		Menu();
		StartRun(true);
		Assert.Equal("MainMenuUI", Top);
		Assert.True(Shown("FreeRewardPopup"));
		string offer = Host.Show();
		Assert.Matches("FreeRewardPopup/Icon: \\[(helmet|scorebooster)\\]", offer);
		Assert.Contains("FreeRewardPopup/Amount: \"1\"", offer);
		Host.Run("tap FreeRewardPopup/Close");
		Assert.Equal("IngameUI", Top);
		Assert.True(Host.FramesUntil(() => G.CharacterState == G.Running));
	}

	[Fact]
	public void HelmetAbsorbsThenDeathsReviveForKeysAndDeclineEndsOnGameOver()
	{
		Menu(keys: 1, helmets: 1);
		StartRun();
		// Two touches put the held helmet on and use up the one in stock.
		Host.Run("touch");
		Host.Run("touch");
		Assert.True(G.attachment.IsActive(G.attachment.Helmet));
		Assert.Equal(0, GameDataInfo.Instance.GetUpgradeAmount(PropType.helmet));
		// The helmet absorbs the hit: the run goes on and the helmet comes off.
		Host.Run("hit train_front");
		Host.Frames(5);
		Assert.False(G.IsDead);
		Assert.Equal(G.Running, G.CharacterState);
		Assert.False(G.attachment.IsActive(G.attachment.Helmet));

		Crash();
		Assert.True(Host.FramesUntil(() => Shown("SaveMePopup")));
		// The first key revive of the run costs 1 key, so the single key is spent.
		Assert.Contains("SaveMePopup/KeysButton/Price: \"1\"", Host.Show());
		Host.Run("tap SaveMePopup/KeysButton");
		Assert.False(Shown("SaveMePopup"));
		Assert.Equal(G.Running, G.CharacterState);
		Assert.Equal(0, GameDataInfo.Instance.amountOfKeys);

		// Checks the run is moving again before the next crash.
		float z = C.z;
		Host.Frames(10);
		Assert.True(C.z > z);
		Crash();
		Assert.True(Host.FramesUntil(() => Shown("SaveMePopup")));
		// The second key revive in the same run costs 2, so with no keys left the player declines.
		Assert.Contains("SaveMePopup/KeysButton/Price: \"2\"", Host.Show());
		Host.Run("tap SaveMePopup/DeclineButton");
		Assert.True(Host.FramesUntil(() => Top == "EndlessGameoverUI"));
		Assert.Contains("EndlessGameoverUI/Title: \"GAME OVER\"", Host.Show());
		Assert.True(G.IsInTopMenu.Value);
	}

	[Fact]
	public void TrackBehavioursRunOnThePiecesTheRunLays()
	{
		Menu();
		Assert.Equal(568, UIScreenController.Instance.root.manualHeight);
		Transform[] pieces = Track.Instance.pieces;
		// Each track piece's shared mesh reports bounds of 150 by 25 by 1000.
		Assert.Equal(new Vector3(150f, 25f, 1000f), pieces[0].GetComponent<MeshFilter>().sharedMesh.bounds.size);
		// A second object on the same mesh keeps the grown bounds.
		GameObject copy = new GameObject("PieceCopy");
		copy.AddComponent<MeshFilter>().sharedMesh = pieces[0].GetComponent<MeshFilter>().sharedMesh;
		copy.AddComponent<GrowMeshBounds>();
		Assert.Equal(new Vector3(150f, 25f, 1000f), pieces[0].GetComponent<MeshFilter>().sharedMesh.bounds.size);
		Assert.NotNull(pieces[0].Find("Glow").GetComponent<Glow>().meshRenderer);
		StartRun();
		// Past 40 units the piece behind the start is moved 4 pieces ahead, out of the laid range.
		Host.Frames(30);
		Assert.True(pieces[1].GetComponent<MeshRenderer>().enabled);
		Assert.True(pieces[1].Find("Train/Wagon").GetComponent<MeshRenderer>().enabled);
		// After 30 frames the piece at index 1 still draws, while the one at index 3, and its
		// train wagon, are hidden.
		Assert.False(pieces[3].GetComponent<MeshRenderer>().enabled);
		Assert.False(pieces[3].Find("Train/Wagon").GetComponent<MeshRenderer>().enabled);

		Transform barrier = pieces[0].Find("MovingBarrier"), still = pieces[3].Find("MovingBarrier");
		// min and max start at 0, so the check below passes only if the barrier crosses to both
		// sides of zero.
		float min = 0f, max = 0f, x = still.position.x;
		for (int i = 0; i < 60; i++)
		{
			Host.Frames(1);
			min = Mathf.Min(min, barrier.position.x);
			max = Mathf.Max(max, barrier.position.x);
		}
		// The barrier on the hidden piece does not move.
		Assert.Equal(x, still.position.x);
		Assert.True(min < -19f && max > 19f);

		// Each activation mirrors the obstacles of a piece at random: in a long run some piece flips.
		Host.Frames(1800);
		Assert.Contains(pieces, p => p.Find("Obstacles/stumble_low").localPosition.x == 20f);
		// Mirroring only flips the sign, so every stumble_low stays at x = ±20.
		Assert.True(pieces.All(p => Mathf.Abs(p.Find("Obstacles/stumble_low").localPosition.x) == 20f));
	}

	[Fact]
	public void SecondStumbleWithinItsTimeCrashesAfterADelayExceptInFlight()
	{
		Menu();
		StartRun();
		// Megaheadstart puts the character in flypack mode, where stumbles and a train hit do not
		// kill.
		Host.Run("send Game Megaheadstart");
		Assert.True(G.IsInFlypackMode);
		Host.Run("hit stumble_low");
		Host.Run("hit stumble_low");
		Host.Run("hit train_front");
		Host.Frames(30);
		Assert.False(G.IsDead);
		Assert.True(Host.FramesUntil(() => G.CharacterState == G.Running));

		Host.Frames(240);
		Host.Run("hit stumble_low");
		Assert.True(C.IsStumbling);
		// A first stumble brings the guard into view without killing, and speed does not drop over
		// the next 30 frames.
		Assert.True(FollowingGuard.Instance.isShowing);
		float speed = G.CurrentSpeed;
		Host.Frames(30);
		Assert.False(G.IsDead);
		Assert.True(G.CurrentSpeed >= speed);
		Host.Run("hit stumble_low");
		// A second stumble drops speed to the minimum, within 1 unit. Death follows between 6 and
		// 14 frames later.
		Assert.Equal(C.speed.speed.min, G.CurrentSpeed, 1f);
		Host.Frames(6);
		Assert.False(G.IsDead);
		Host.Frames(8);
		Assert.True(G.IsDead);
	}

	[Fact]
	public void TutorialCrashReturnsToTheLastCheckpointUntilTheTutorialIsRun()
	{
		Menu(false);
		StartRun();
		// Waits up to 2000 frames for the character to pass z = 900 on the tutorial track.
		Assert.True(Host.FramesUntil(() => C.z > 900f, 2000));
		Host.Run("hit train_front");
		Assert.False(G.IsDead);
		Assert.True(Host.FramesUntil(() => G.CharacterState == G.Running, 200));
		// The crash does not kill: the run restarts at the checkpoint near z = 800, in the middle
		// lane.
		Assert.InRange(C.z, 800f, 805f);
		Assert.Equal(0f, C.x);
		Assert.True(Host.FramesUntil(() => GameDataInfo.Instance.tutorialCompleted, 2000));
		// Once the tutorial is marked done and its length passed, the same hit kills.
		Assert.True(C.z >= G.track.tutorialLength);
		Crash();
	}

	[Fact]
	public void SaveMeIsOfferedUnderFiveUsedKeysAndOfflineOnlyWithTheKeys()
	{
		Menu(keys: 10);
		StartRun();
		// With 5 keys already used in this run, a crash goes straight to game over even with 10
		// keys in stock.
		SaveMeManager._numberOfUsedKeysInCurrentRun = 5;
		Crash();
		Assert.True(Host.FramesUntil(() => Top == "EndlessGameoverUI"));

		Host.Run("tap EndlessGameoverUI/HomeButton");
		GameDataInfo.Instance.amountOfKeys = 0;
		// Offline with no keys, no revive is offered either.
		Application.internetReachability = NetworkReachability.NotReachable;
		try
		{
			StartRun();
			Crash();
			Assert.True(Host.FramesUntil(() => Top == "EndlessGameoverUI"));
		}
		finally
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	[Fact]
	public void VideoRevivesTooFewKeysOfferAKeyForAVideoAndTheTimeoutEndsTheRun()
	{
		Menu();
		StartRun();
		Crash();
		Assert.True(Host.FramesUntil(() => Shown("SaveMePopup")));
		Host.Run("tap SaveMePopup/VideoButton");
		// A video revive resumes the run on the next frame.
		Host.Frames(1);
		Assert.Equal(G.Running, G.CharacterState);
		Assert.False(Shown("SaveMePopup"));

		// Too few keys: the not-enough popup's in-run branch; the offer waits while it is open.
		Crash();
		Assert.True(Host.FramesUntil(() => Shown("SaveMePopup")));
		Host.Run("tap SaveMePopup/KeysButton");
		Assert.True(Shown("NotEnoughPopup"));
		Assert.Equal("IngameUI", Top);
		// While the not-enough popup is open, the save-me offer does not time out, even over 400
		// frames.
		Host.Frames(400);
		Assert.True(Shown("SaveMePopup"));
		Host.Run("tap NotEnoughPopup/Buy");
		Assert.False(Shown("NotEnoughPopup"));
		// Buy adds 1 key, which the key revive then spends.
		Assert.Equal(1, GameDataInfo.Instance.amountOfKeys);
		Host.Run("tap SaveMePopup/KeysButton");
		Assert.Equal(G.Running, G.CharacterState);
		Assert.Equal(0, GameDataInfo.Instance.amountOfKeys);

		Crash();
		Assert.True(Host.FramesUntil(() => Shown("SaveMePopup")));
		Host.Run("tap SaveMePopup/KeysButton");
		Host.Run("tap NotEnoughPopup/Cancel");
		Assert.False(Shown("NotEnoughPopup"));
		// Cancel closes the popup, and game over follows within 30 frames.
		Assert.True(Host.FramesUntil(() => Top == "EndlessGameoverUI", 30));

		// A video with no ad available closes unrewarded: the wait goes on to its timeout.
		Host.Run("tap EndlessGameoverUI/HomeButton");
		StartRun();
		Crash();
		Assert.True(Host.FramesUntil(() => Shown("SaveMePopup")));
		RiseSdk.TestRewardAvailable = false;
		try
		{
			Host.Run("tap SaveMePopup/VideoButton");
		}
		finally
		{
			RiseSdk.TestRewardAvailable = true;
		}
		// With no ad, the offer is still up after 290 frames and ends the run within 30 more.
		Host.Frames(290);
		Assert.True(Shown("SaveMePopup"));
		Assert.True(Host.FramesUntil(() => Top == "EndlessGameoverUI", 30));

		// Back in the menu, the popup's Buy leads to the chests again.
		Host.Run("tap EndlessGameoverUI/HomeButton");
		// At the menu with no keys, asking for 1 key opens the not-enough popup, whose Buy leads
		// to the chest screen.
		PurchaseHandler.Instance.PurchaseKeysIfNeeded(1);
		Host.Run("tap NotEnoughPopup/Buy");
		Assert.Equal("ChestScreen", Top);
	}

	[Fact]
	public void RunDurationIsReportedInItsBucket()
	{
		// Console.Error is captured to read the run-duration reports and is restored in finally.
		TextWriter stderr = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		try
		{
			Menu();
			// Offline with no keys, each crash goes straight to game over, so the test needs no
			// popup answers.
			Application.internetReachability = NetworkReachability.NotReachable;
			StartRun();
			// At 60 frames a second this is a 20-second run, reported in the up-to-30 bucket. The
			// next run of 35 seconds goes in the up-to-60 bucket.
			Host.Frames(60 * 20);
			Crash();
			Assert.True(Host.FramesUntil(() => Top == "EndlessGameoverUI"));
			Host.Run("tap EndlessGameoverUI/HomeButton");
			StartRun();
			Host.Frames(60 * 35);
			Crash();
			Assert.True(Host.FramesUntil(() => Top == "EndlessGameoverUI"));
		}
		finally
		{
			Console.SetError(stderr);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
		string[] buckets = log.ToString().Split('\n').Where(l => l.Contains("SingleRunTime")).ToArray();
		// Cuts each line from "RunDuration" on and trims it, which drops any prefix and a trailing
		// carriage return.
		Assert.Equal(new[] { "RunDuration <= 30", "RunDuration <= 60" }, buckets.Select(l => l.Substring(l.IndexOf("RunDuration")).Trim()));
	}
}
