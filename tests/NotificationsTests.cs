/*
 * Checks that the notifications observer raises onNotificationReceived, with message and type read
 * from the payload, only when an Android payload is a JSON object; a JSON array reaches no
 * listener.
 */
using UnityEngine;
using Xunit;

// The notifications observer hands a JSON payload to its listeners.
[Collection("engine")]
public class NotificationsTests
{
	[Fact]
	public void JsonPayloadReachesListenerAndOtherPayloadsDoNot()
	{
		Engine.Reset();
		NotificationsObserver observer = NotificationsObserver.instance;
		Notification got = null;
		observer.onNotificationReceived += n => got = n;

		observer.SendMessage("onAndroidNotificationReceived", "[1,2]");
		Assert.Null(got);

		observer.SendMessage("onAndroidNotificationReceived", "{\"title\":\"t\",\"message\":\"Chest ready\",\"type\":\"chest\"}");
		Assert.Equal("Chest ready", got.message);
		Assert.Equal("chest", got.type);
	}
}
