using System;
using UnityEngine;

/// <summary>
/// Price list of one PropType: prices[level] is the price of the next unit at that level, and
/// levels past the list keep the last price.
/// </summary>
[Serializable]
public class Upgrade
{
	public PropType type;
	public int[] prices;

	public int getPrice(int level)
	{
		return prices[Mathf.Clamp(level, 0, prices.Length - 1)];
	}
}
