using UnityEngine;

/// <summary>
/// The race part of the in-game UI: the progress bar with the runner, the ghosts and the place.
/// </summary>
public class RaceHud : MonoBehaviour
{
	[SerializeField]
	RacePorgress progress;

	[SerializeField]
	CopyTransform[] nameplates;

	/// <summary>In a race, the bar and a nameplate over each ghost are shown.</summary>
	void OnEnable()
	{
		bool race = Game.Instance.IsInRaceGame;
		progress.gameObject.SetActive(race);
		RacePlayer[] ghosts = { RaceManager.Instance.Character1, RaceManager.Instance.Character2 };
		for (int i = 0; i < nameplates.Length; i++)
		{
			nameplates[i].gameObject.SetActive(race);
			if (race)
			{
				nameplates[i].SetValue(ghosts[i].transform, Camera.main, ghosts[i].data.coutryCode, ghosts[i].data.playerName);
			}
		}
	}

	void Update()
	{
		Game game = Game.Instance;
		// Leaving the race clears the ghosts.
		if (!game.IsInRaceGame || !game.IsInGame.Value)
		{
			return;
		}
		float mine = game.Character.z;
		float z1 = RaceManager.Instance.Character1.z;
		float z2 = RaceManager.Instance.Character2.z;
		progress.SetPos(mine, z1, z2, 1 + (z1 > mine ? 1 : 0) + (z2 > mine ? 1 : 0));
	}

	/// <summary>Quits the race for the menu, without results.</summary>
	public void Cancel()
	{
		RaceManager.Instance.HandleCancelRace();
		UIScreenController.Instance.ShowMainMenu();
	}
}
