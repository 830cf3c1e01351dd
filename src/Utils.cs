/*
 * Finds one active object of type T in the loaded scenes, or null.
 */
using UnityEngine;

public static class Utils
{
	public static T FindObject<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}
}
