// Stand-in for RiseSdk's listener (the publisher's ads and billing SDK): the static events the game
// subscribes, raised on the frame after the call, as the SDK's native callbacks arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

public class RiseSdkListener : MonoBehaviour
{
	public static event Action<RiseSdk.AdEventType, int, string> OnRewardAdEvent;
	public static event Action<RiseSdk.PaymentResult, int> OnPaymentEvent;

	static readonly Queue<Action> pending = new Queue<Action>();
	static RiseSdkListener instance;

	/// <summary>Queues an answer for the next frame, creating the listener object if there is none.</summary>
	internal static void Post(Action answer)
	{
		pending.Enqueue(answer);
		if (instance == null)
		{
			instance = new GameObject("RiseSdkListener").AddComponent<RiseSdkListener>();
		}
	}

	internal static void RaiseRewardAd(RiseSdk.AdEventType type, int id, string tag)
	{
		if (OnRewardAdEvent != null)
		{
			OnRewardAdEvent(type, id, tag);
		}
	}

	/// <summary>A payment's answer as the SDK's native side delivers it; with no Pay here, only tests raise it.</summary>
	public static void RaisePayment(RiseSdk.PaymentResult result, int billId)
	{
		if (OnPaymentEvent != null)
		{
			OnPaymentEvent(result, billId);
		}
	}

	void Update()
	{
		// Answers posted by these handlers wait for the next frame.
		for (int n = pending.Count; n > 0; n--)
		{
			pending.Dequeue()();
		}
	}
}
