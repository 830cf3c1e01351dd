/// <summary>
/// Kind of a reward line in a chest or daily landing table.
/// </summary>
public enum CelebrationRewardType
{
	coins = 0,
	keys = 1,
	powerup = 2,
	fragment = 3,
	AttributeToken = 4,
	_notset = 5
}
