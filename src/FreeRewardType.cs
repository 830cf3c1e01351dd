/// <summary>
/// What the free-reward popup hands out: coins or keys after a video, a helmet (lifebuoy) or a
/// score booster (multiply) for the next run.
/// </summary>
public enum FreeRewardType
{
	viewcoins,
	viewkeys,
	lifebuoy,
	multiply
}
