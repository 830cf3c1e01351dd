using UnityEngine;

/// <summary>The scene's layer numbers, looked up once at boot.</summary>
public static class Layers
{
	public static int Default;
	public static int UI;

	public static void Init()
	{
		Default = LayerMask.NameToLayer("Default");
		UI = LayerMask.NameToLayer("UI");
	}
}
