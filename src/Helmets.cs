/// <summary>
/// The helmet kinds. GlobalInit calls Load at boot; no code reads a chosen kind.
/// </summary>
public static class Helmets
{
	public enum HelmType
	{
		Default,
	}

	public static void Load()
	{
	}
}
