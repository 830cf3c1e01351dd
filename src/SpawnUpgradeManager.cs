/// <summary>
/// Places the upgrade pickups of a run. The track holds no pickups, so a new run has nothing to
/// reset.
/// </summary>
public class SpawnUpgradeManager
{
	public static readonly SpawnUpgradeManager Instance = new SpawnUpgradeManager();

	public void Restart()
	{
	}
}
