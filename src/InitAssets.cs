using UnityEngine;

/// <summary>Gets the engine ready for a run.</summary>
public class InitAssets
{
	public static readonly InitAssets Instance = new InitAssets();

	/// <summary>Runs at the given time scale, after freeing what the menu left behind.</summary>
	public void PrepareRun(float timeScale)
	{
		System.GC.Collect();
		Time.timeScale = timeScale;
	}
}
