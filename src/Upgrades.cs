/*
 * Loads every upgrade price list from the Text/Upgrades JSON resource into a static dictionary
 * keyed by PropType; LoadFile must run before any lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Upgrade prices by PropType, read from Resources/Text/Upgrades.
/// </summary>
public static class Upgrades
{
	[Serializable]
	private class Table
	{
		public Upgrade[] upgrades;
	}

	public static Dictionary<PropType, Upgrade> upgrades = new Dictionary<PropType, Upgrade>();

	public static void LoadFile()
	{
		TextAsset text = Resources.Load<TextAsset>("Text/Upgrades");
		upgrades.Clear();
		foreach (Upgrade upgrade in JsonUtility.FromJson<Table>(text.text).upgrades)
		{
			// When a type appears twice, its later list replaces the earlier one.
			upgrades[upgrade.type] = upgrade;
		}
	}
}
