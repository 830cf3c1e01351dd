// Stand-in for NGUI (third-party UI kit): UITable, lays its active children out in rows and columns sized by their widgets; only the members the game calls.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	/// <summary>Cells per row; 0 puts every child in one row.</summary>
	public int columns = 0;
	/// <summary>Orders the children by name instead of by sibling index.</summary>
	public bool sorted = false;

	/// <summary>
	/// Each column is as wide as its widest cell and each row as tall as its tallest; a child's widget bounds are placed at its cell's top-left corner, going right then down.
	/// </summary>
	public void Reposition()
	{
		List<Transform> children = NGUITools.GetActiveChildren(transform, sorted);
		int perRow = columns > 0 ? columns : Mathf.Max(children.Count, 1);
		int rows = (children.Count + perRow - 1) / perRow;
		Vector2[] min = new Vector2[children.Count];
		Vector2[] max = new Vector2[children.Count];
		float[] colWidth = new float[perRow];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < children.Count; i++)
		{
			CalculateBounds(children[i], out min[i], out max[i]);
			colWidth[i % perRow] = Mathf.Max(colWidth[i % perRow], max[i].x - min[i].x);
			rowHeight[i / perRow] = Mathf.Max(rowHeight[i / perRow], max[i].y - min[i].y);
		}
		float xOffset = 0f;
		float yOffset = 0f;
		for (int i = 0; i < children.Count; i++)
		{
			int col = i % perRow;
			Transform t = children[i];
			t.localPosition = new Vector3(xOffset - min[i].x, -yOffset - max[i].y, t.localPosition.z);
			xOffset += colWidth[col];
			if (col == perRow - 1)
			{
				xOffset = 0f;
				yOffset += rowHeight[i / perRow];
			}
		}
	}

	/// <summary>The rectangle around the child's active widgets (centred on their positions), in the child's space.</summary>
	static void CalculateBounds(Transform child, out Vector2 min, out Vector2 max)
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		min = max = Vector2.zero;
		for (int i = 0; i < widgets.Length; i++)
		{
			Vector3 c = child.InverseTransformPoint(widgets[i].transform.position);
			Vector2 half = new Vector2(widgets[i].width * 0.5f, widgets[i].height * 0.5f);
			Vector2 lo = new Vector2(c.x - half.x, c.y - half.y);
			Vector2 hi = new Vector2(c.x + half.x, c.y + half.y);
			min = i == 0 ? lo : new Vector2(Mathf.Min(min.x, lo.x), Mathf.Min(min.y, lo.y));
			max = i == 0 ? hi : new Vector2(Mathf.Max(max.x, hi.x), Mathf.Max(max.y, hi.y));
		}
	}
}
