using System;
using UnityEngine;

/// <summary>
/// One award per day of the daily landing week, read from Resources/Text/DailyLandingAwards; each
/// is a chest entry paid with an amount from min to max.
/// </summary>
public static class DailyLandingAwards
{
	[Serializable]
	private class Table
	{
		public Chest.Entry[] awards;
	}

	public static Chest.Entry[] awards = new Chest.Entry[0];

	public static void LoadFile()
	{
		awards = JsonUtility.FromJson<Table>(Resources.Load<TextAsset>("Text/DailyLandingAwards").text).awards;
	}
}
