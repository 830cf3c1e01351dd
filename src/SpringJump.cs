using System.Collections;
using UnityEngine;

/// <summary>
/// One long, high jump over the track, then back to running.
/// </summary>
public class SpringJump : CharacterState
{
	/// <summary>True when the jump comes from a pickup the player saw, which counts as a pickup.</summary>
	public static bool WillShowPickup;

	static SpringJump instance;

	public float duration = 2f;
	public float height = 60f;

	public static SpringJump Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<SpringJump>();
			}
			return instance;
		}
	}

	public override IEnumerator Begin()
	{
		Game game = Game.Instance;
		Character character = game.Character;
		if (WillShowPickup)
		{
			game.stats.springJumpPickups++;
		}

		for (float t = 0f; t < duration && game.CharacterState == this; t += Time.deltaTime)
		{
			game.HandleControls();
			character.MoveAtHeight(game.CurrentSpeed * Time.deltaTime, height * Mathf.Sin(Mathf.PI * t / duration));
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
