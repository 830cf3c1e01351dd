/// <summary>
/// Decides where the upgrade pickups of a run appear: one every spawnDistance, counted from the
/// start of the run.
/// </summary>
public class SpawnUpgradeManager
{
	public static readonly SpawnUpgradeManager Instance = new SpawnUpgradeManager();

	public float spawnDistance = 2000f;
	public float nextSpawnZ;

	public void Restart()
	{
		nextSpawnZ = spawnDistance;
	}
}
