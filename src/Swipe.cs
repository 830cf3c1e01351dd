using UnityEngine;

/// <summary>One touch from press to release, in screen pixels and scene time.</summary>
public class Swipe
{
	public Vector2 start;
	public Vector2 end;
	public float startTime;
	public float endTime;
}
