using System;
using System.Collections;
using UnityEngine;

/// <summary>Frame-stepped tweens for code that steps its own routines.</summary>
public static class myTween
{
	/// <summary>
	/// Yields once a frame for duration seconds, handing onUpdate (if given) the progress 0..1.
	/// </summary>
	public static IEnumerator To(float duration, Action<float> onUpdate)
	{
		float start = Time.time;
		while (Time.time < start + duration)
		{
			if (onUpdate != null)
			{
				onUpdate((Time.time - start) / duration);
			}
			yield return null;
		}
		if (onUpdate != null)
		{
			onUpdate(1f);
		}
	}
}
