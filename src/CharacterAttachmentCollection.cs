/// <summary>
/// The runner's attachments. Their time is counted down in GameStats.
/// </summary>
public class CharacterAttachmentCollection
{
	public readonly CharacterAttachment Helmet = new CharacterAttachment(30f);
	public readonly CharacterAttachment DoubleCoins = new CharacterAttachment(20f);
	public readonly CharacterAttachment CoinMagnet = new CharacterAttachment(20f);

	/// <summary>
	/// Builds a new array on each call; Update and SetAll reach only these three attachments.
	/// </summary>
	CharacterAttachment[] All
	{
		get { return new[] { Helmet, DoubleCoins, CoinMagnet }; }
	}

	public void Add(CharacterAttachment attachment)
	{
		attachment.isActive = true;
		// Clears any leftover stop flag so Update does not end a freshly added attachment.
		attachment.Stop = CharacterAttachment.StopFlag.None;
		GameStats.Instance.AddPowerup(attachment);
	}

	public bool IsActive(CharacterAttachment attachment)
	{
		return attachment.isActive;
	}

	/// <summary>Ends the attachments that were stopped or ran out of time.</summary>
	public void Update()
	{
		foreach (CharacterAttachment attachment in All)
		{
			if (attachment.isActive && (attachment.Stop != CharacterAttachment.StopFlag.None || attachment.timeLeft <= 0f))
			{
				attachment.isActive = false;
				// Resets the flag so a later Add starts clean.
				attachment.Stop = CharacterAttachment.StopFlag.None;
			}
		}
	}

	public void SetAllStop()
	{
		SetAll(CharacterAttachment.StopFlag.Stop);
	}

	public void SetAllToStopImmediately()
	{
		SetAll(CharacterAttachment.StopFlag.StopImmediately);
	}

	/// <summary>
	/// Only active attachments are flagged; here Stop and StopImmediately both end them at the next
	/// Update.
	/// </summary>
	void SetAll(CharacterAttachment.StopFlag flag)
	{
		foreach (CharacterAttachment attachment in All)
		{
			if (attachment.isActive)
			{
				attachment.Stop = flag;
			}
		}
	}
}
