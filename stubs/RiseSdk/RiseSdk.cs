// Stand-in for RiseSdk (the publisher's ads, billing and analytics SDK): a plain local stand-in.
// Analytics and ad calls are logged; settings come from environment variables; reward ads play to
// their end unless a test makes none available. Its billing (Pay) is left out: nothing calls it, so
// no purchase is ever paid. Answers come on a later frame through RiseSdkListener's events, as the
// SDK's native callbacks do.
using System;
using UnityEngine;

public class RiseSdk
{
	public enum AdEventType
	{
		RewardedAdClosed,
		/// <summary>The video played to its end (sent with REWARD_COMPLETED).</summary>
		RewardAdShowFinished,
		REWARD_COMPLETED,
	}

	public enum PaymentResult
	{
		SUCCESS,
		FAILED,
	}

	/// <summary>Whether a rewarded ad plays to its end; only tests change it.</summary>
	public static bool TestRewardAvailable = true;

	private static RiseSdk _instance;

	public static RiseSdk Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new RiseSdk();
			}
			return _instance;
		}
	}

	public void Init()
	{
		Debug.Log("RiseSdk: Init");
	}

	public void OnExit()
	{
		Debug.Log("RiseSdk: OnExit");
	}

	public void enableBackHomeAd(bool enable, string tag)
	{
		Debug.Log("RiseSdk: enableBackHomeAd " + enable + " " + tag);
	}

	public void ShowAd(string tag)
	{
		Debug.Log("RiseSdk: ShowAd " + tag);
	}

	/// <summary>1: the app id (GAME_APP_ID, default "0"); 2: the leaderboard URL (LEADERBOARD_URL, default http://127.0.0.1:5080).</summary>
	public string GetConfig(int configId)
	{
		switch (configId)
		{
			case 1:
				return Environment.GetEnvironmentVariable("GAME_APP_ID") ?? "0";
			case 2:
				return Environment.GetEnvironmentVariable("LEADERBOARD_URL") ?? "http://127.0.0.1:5080";
			default:
				return "";
		}
	}

	/// <summary>The ad plays to its end, rewards and closes; with none available (a test's call) it only closes.</summary>
	public void ShowRewardAd(int rewardId)
	{
		Debug.Log("RiseSdk: ShowRewardAd " + rewardId + (TestRewardAvailable ? ": shown to its end, rewarded" : ": no ad available"));
		bool rewarded = TestRewardAvailable;
		RiseSdkListener.Post(() =>
		{
			if (rewarded)
			{
				RiseSdkListener.RaiseRewardAd(AdEventType.RewardAdShowFinished, rewardId, "Default");
				RiseSdkListener.RaiseRewardAd(AdEventType.REWARD_COMPLETED, rewardId, "Default");
			}
			RiseSdkListener.RaiseRewardAd(AdEventType.RewardedAdClosed, rewardId, "Default");
		});
	}

	public void UM_onEvent(string eventId)
	{
		Debug.Log("RiseSdk analytics: event " + eventId);
	}

	public void UM_onEvent(string eventId, string label)
	{
		Debug.Log("RiseSdk analytics: event " + eventId + " " + label);
	}

	public void UM_pay(double money, string item, int number, double price)
	{
		Debug.Log("RiseSdk analytics: pay " + money + " " + item + " x" + number + " at " + price);
	}

	public void UM_startLevel(string level)
	{
		Debug.Log("RiseSdk analytics: start level " + level);
	}

	public void UM_finishLevel(string level)
	{
		Debug.Log("RiseSdk analytics: finish level " + level);
	}
}
