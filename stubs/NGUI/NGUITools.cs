// Stand-in for NGUI (third-party UI kit): NGUITools helpers; only the members the game calls.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>Instantiates the prefab under parent, on the parent's layer, with its local transform reset.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}

	/// <summary>The active children in sibling order, or by name (ordinal) when sorted; what tables and grids lay out.</summary>
	internal static List<Transform> GetActiveChildren(Transform parent, bool sorted)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform t = parent.GetChild(i);
			if (t.gameObject.activeSelf)
			{
				list.Add(t);
			}
		}
		if (sorted)
		{
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		return list;
	}
}
