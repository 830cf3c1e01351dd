using System.Collections;
using UnityEngine;

/// <summary>
/// Flies the runner above the track for a while (faster as a headstart), then lands him
/// running.
/// </summary>
public class Flypack : CharacterState
{
	/// <summary>The coins of a flight. Nothing reads a run's coins yet, so none are laid.</summary>
	public class CoinsManager
	{
		public void ReleaseCoins()
		{
		}
	}

	static Flypack instance;

	public float flyDuration = 10f;
	public float headStartDuration = 5f;
	public float headStartSpeedFactor = 2f;
	public float flyHeight = 40f;
	[HideInInspector]
	public bool headStart;
	[HideInInspector]
	public PropType powerType;
	public CoinsManager coinsManager = new CoinsManager();

	public static Flypack Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<Flypack>();
			}
			return instance;
		}
	}

	public override IEnumerator Begin()
	{
		Game game = Game.Instance;
		Character character = game.Character;
		float duration = powerType == PropType.headsprint ? headStartDuration : flyDuration;
		float factor = headStart ? headStartSpeedFactor : 1f;

		for (float end = Time.time + duration; Time.time < end && game.CharacterState == this; )
		{
			game.HandleControls();
			character.MoveAtHeight(game.CurrentSpeed * factor * Time.deltaTime, flyHeight);
			game.LayTrackChunks();
			game.UpdateMeters();
			yield return null;
		}
		if (game.CharacterState == this)
		{
			game.ChangeState(game.Running);
		}
	}
}
