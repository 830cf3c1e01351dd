using UnityEngine;

/// <summary>
/// The helmet kinds, and the one the player has chosen.
/// </summary>
public static class Helmets
{
	public enum HelmType
	{
		Default,
	}

	public static HelmType current;

	public static void Load()
	{
		current = (HelmType)PlayerPrefs.GetInt("HelmType", (int)HelmType.Default);
	}
}
