/// <summary>
/// A powerup worn by the runner (helmet, double coins, coin magnet) for a number of seconds.
/// </summary>
public class CharacterAttachment
{
	/// <summary>Any flag but None ends the attachment at the next update.</summary>
	public enum StopFlag
	{
		None,
		Stop,
		StopImmediately,
		VUSQ,
	}

	public readonly float duration;
	public float timeLeft;
	public bool isActive;
	public StopFlag Stop;

	public CharacterAttachment(float duration)
	{
		this.duration = duration;
	}
}
