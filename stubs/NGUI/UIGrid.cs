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
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Orders the children by name instead of by sibling index.</summary>
	public bool sorted = false;

	/// <summary>Places the active children cell by cell from the grid's origin, rightward or downward, keeping each child's z.</summary>
	public void Reposition()
	{
		int x = 0;
		foreach (Transform t in NGUITools.GetActiveChildren(transform, sorted))
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, 0f, depth)
				: new Vector3(0f, -cellHeight * x, depth);
			++x;
		}
	}
}
