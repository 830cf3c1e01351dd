using UnityEngine;

/// <summary>
/// Seconds since start that keep running while the game is paused (timeScale 0).
/// </summary>
public static class RealTimeTracker
{
	public static float time
	{
		get { return Time.realtimeSinceStartup; }
	}
}
