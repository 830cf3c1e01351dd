using System.Collections.Generic;

/// <summary>
/// The numbers of the current run, and the running powerups with their time left.
/// </summary>
public class GameStats
{
	public static readonly GameStats Instance = new GameStats();

	public int meters;
	public float duration;
	public int doubleCoinsPickups;
	public int coinMagnetsPickups;
	public int springJumpPickups;
	/// <summary>While set (the runner is down), powerup times stand still.</summary>
	public bool PAUSEPOWERUPS;
	public readonly List<CharacterAttachment> powerups = new List<CharacterAttachment>();

	public void Reset()
	{
		meters = 0;
		duration = 0f;
		doubleCoinsPickups = 0;
		coinMagnetsPickups = 0;
		springJumpPickups = 0;
		PAUSEPOWERUPS = false;
	}

	/// <summary>Counts the powerups down and drops those that ran out.</summary>
	public void UpdatePowerupTimes(float dt)
	{
		if (PAUSEPOWERUPS)
		{
			return;
		}
		foreach (CharacterAttachment powerup in powerups)
		{
			powerup.timeLeft -= dt;
		}
		powerups.RemoveAll(p => p.timeLeft <= 0f);
	}

	public void AddPowerup(CharacterAttachment powerup)
	{
		powerup.timeLeft = powerup.duration;
		if (!powerups.Contains(powerup))
		{
			powerups.Add(powerup);
		}
	}

	public void ClearPowerups()
	{
		foreach (CharacterAttachment powerup in powerups)
		{
			powerup.timeLeft = 0f;
		}
		powerups.Clear();
	}

	/// <summary>Ends the helmet once it has taken a hit.</summary>
	public void RemoveHoverHelmPowerup()
	{
		CharacterAttachment helmet = Game.Instance.attachment.Helmet;
		helmet.timeLeft = 0f;
		powerups.Remove(helmet);
	}
}
