// Stand-in for RiseSdk (the publisher's ads, billing and analytics SDK): a plain local stand-in.
// Analytics and ad calls are logged; settings come from environment variables; billing answers
// unpaid and reward ads answer "closed without reward" unless a test sets otherwise. Answers come
// on a later frame through RiseSdkListener's events, as the SDK's native callbacks do.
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

	/// <summary>What Pay answers; only tests change it.</summary>
	public static PaymentResult TestPaymentResult = PaymentResult.FAILED;
	/// <summary>Whether a rewarded ad plays to its end; only tests change it.</summary>
	public static bool TestRewardAvailable = false;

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

	/// <summary>Answers through RiseSdkListener.OnPaymentEvent with TestPaymentResult (a failure unless a test set it).</summary>
	public void Pay(int billId)
	{
		Debug.Log("RiseSdk: Pay " + billId);
		PaymentResult result = TestPaymentResult;
		RiseSdkListener.Post(() => RiseSdkListener.RaisePayment(result, billId));
	}

	/// <summary>The ad closes without reward unless a test made one available: then it finishes and rewards before it closes.</summary>
	public void ShowRewardAd(int rewardId)
	{
		Debug.Log("RiseSdk: ShowRewardAd " + rewardId + (TestRewardAvailable ? "" : ": no ad available"));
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
