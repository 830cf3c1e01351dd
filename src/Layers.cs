/// <summary>The scene's layers; GlobalInit calls Init at boot, and no code reads a layer from here.</summary>
public static class Layers
{
	public static void Init()
	{
	}
}
