using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flies the runner above the track for a while (faster and longer as a headstart), collecting
/// the coin row laid along the flight, then lands him running.
/// </summary>
public class Flypack : CharacterState
{
	/// <summary>The coins of the flight: z positions still ahead of the runner.</summary>
	public class CoinsManager
	{
		readonly Queue<float> coins = new Queue<float>();

		public void LayCoins(float fromZ, float toZ, float spacing)
		{
			for (float coinZ = fromZ + spacing; coinZ < toZ; coinZ += spacing)
			{
				coins.Enqueue(coinZ);
			}
		}

		/// <summary>Takes the coins the runner has passed and returns how many.</summary>
		public int Collect(float z)
		{
			int count = 0;
			while (coins.Count > 0 && coins.Peek() <= z)
			{
				coins.Dequeue();
				count++;
			}
			return count;
		}

		public void ReleaseCoins()
		{
			coins.Clear();
		}
	}

	static Flypack instance;

	public float flyDuration = 10f;
	public float headStartDuration = 5f;
	public float headStartSpeedFactor = 2f;
	public float flyHeight = 40f;
	public float coinSpacing = 24f;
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
		coinsManager.ReleaseCoins();
		coinsManager.LayCoins(character.z, character.z + duration * game.CurrentSpeed * factor, coinSpacing);

		for (float end = Time.time + duration; Time.time < end && game.CharacterState == this; )
		{
			game.HandleControls();
			character.MoveAtHeight(game.CurrentSpeed * factor * Time.deltaTime, flyHeight);
			int coins = coinsManager.Collect(character.z);
			game.stats.coins += game.attachment.IsActive(game.attachment.DoubleCoins) ? coins * 2 : coins;
			game.LayTrackChunks();
			game.UpdateMeters();
			yield return null;
		}
		coinsManager.ReleaseCoins();
		if (game.CharacterState == this)
		{
			game.ChangeState(game.Running);
		}
	}
}
