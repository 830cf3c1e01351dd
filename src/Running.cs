using System.Collections;
using UnityEngine;

/// <summary>
/// The runner on foot: moves forward at the game speed, swipes change lane, jump and roll, and
/// the track is laid as he goes.
/// </summary>
public class Running : CharacterState
{
	public static Vector3 cameraOffset = new Vector3(0f, 30f, -40f);

	static Running instance;

	public float cameraFOV = 100f;

	public static Running Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<Running>();
			}
			return instance;
		}
	}

	public override IEnumerator Begin()
	{
		Game game = Game.Instance;
		Character character = game.Character;
		CharacterCamera.Instance.enabled = true;
		character.characterModel.characterAnimation.CrossFade("run", 0.1f);
		// In a race the state begins once, when the race starts, so the recording starts here.
		if (game.IsInRaceGame)
		{
			Record.Instance.Restart();
		}
		bool finished = false;

		while (game.CharacterState == this)
		{
			// Game reads the touches itself only outside a run.
			game.HandleControls();
			character.Move(game.CurrentSpeed * Time.deltaTime);
			game.LayTrackChunks();
			game.UpdateMeters();

			if (game.track.IsRunningOnTutorialTrack && character.z >= game.track.tutorialLength)
			{
				GameDataInfo.Instance.tutorialCompleted = true;
			}
			if (game.IsInRaceGame && !finished && character.z >= Record.Instance.raceLength)
			{
				finished = true;
				RaceManager.Instance.HandleFinishRace();
			}
			yield return null;
		}
	}

	public override void HandleSwipe(SwipeDir swipeDir)
	{
		Character character = Character.Instance;
		Animation animation = character.characterModel.characterAnimation;
		base.HandleSwipe(swipeDir);
		SingleRaceHandleData.Type type = SingleRaceHandleData.Type.SwipeUp;
		switch (swipeDir)
		{
			case SwipeDir.Up:
				character.Jump();
				animation.CrossFade("jump", 0.1f);
				break;
			case SwipeDir.Down:
				character.Roll();
				animation.CrossFade("roll", 0.1f);
				type = SingleRaceHandleData.Type.SwipeDown;
				break;
			case SwipeDir.Left:
				character.sameLaneTimeStamp = Time.time;
				type = SingleRaceHandleData.Type.SwipeLeft;
				break;
			case SwipeDir.Right:
				character.sameLaneTimeStamp = Time.time;
				type = SingleRaceHandleData.Type.SwipeRight;
				break;
		}
		if (Game.Instance.IsInRaceGame)
		{
			RaceManager.Instance.AddHandle(type);
		}
	}

	/// <summary>A double tap puts on a helmet from the player's stock.</summary>
	public override void HandleDoubleTap()
	{
		CharacterAttachmentCollection attachment = Game.Instance.attachment;
		if (GameDataInfo.Instance.GetUpgradeAmount(PropType.helmet) > 0 && !attachment.IsActive(attachment.Helmet))
		{
			GameDataInfo.Instance.UseUpgrade(PropType.helmet);
			attachment.Add(attachment.Helmet);
		}
	}

	/// <summary>
	/// The death clip is set first because the game manager reads it to choose the guard's
	/// sequence; a trip keeps its stumble clip. If the hit is absorbed the runner runs on.
	/// </summary>
	public override void HandleCriticalHit(bool isNotWater)
	{
		Game game = Game.Instance;
		Animation animation = game.Character.characterModel.characterAnimation;
		if (!game.Character.IsStumbling)
		{
			animation.Play(isNotWater ? "death_moving" : "intoWater");
		}
		game.gameManager.HandleCriticalHit();
		if (!game.IsDead)
		{
			animation.CrossFade("run", 0.1f);
		}
	}
}
