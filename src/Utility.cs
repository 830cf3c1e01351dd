/*
 * Puts an object and all of its descendants, depth-first, on one layer.
 */
using UnityEngine;

public static class Utility
{
	public static void SetLayerRecursively(Transform root, int layer)
	{
		root.gameObject.layer = layer;
		foreach (Transform child in root)
		{
			SetLayerRecursively(child, layer);
		}
	}
}
