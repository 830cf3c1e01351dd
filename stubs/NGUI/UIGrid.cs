// Stand-in for NGUI (third-party UI kit): UIGrid, lays its active children out in fixed-size cells; only the members the game calls.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Cells per line before wrapping; 0 keeps every cell on one line.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Orders the children by name instead of by sibling index.</summary>
	public bool sorted = false;

	/// <summary>Places the active children cell by cell from the grid's origin, rightward and downward, keeping each child's z.</summary>
	public void Reposition()
	{
		int x = 0;
		int y = 0;
		foreach (Transform t in NGUITools.GetActiveChildren(transform, sorted))
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
