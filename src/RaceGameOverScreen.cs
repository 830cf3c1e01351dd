using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The race results: saves the player's record under the race's rank tag and fills one row per
/// racer in finishing order.
/// </summary>
public class RaceGameOverScreen : UIBaseScreen
{
	[SerializeField]
	RaceGameOverCell[] cells;

	public override void Show()
	{
		base.Show();
		SingleRaceHandleData mine = Record.Instance.data;
		mine.SetToParseObject(Record.Instance.RankTag);
		mine.playerName = ParseController.Instance.User.Username;
		mine.coutryCode = GameDataInfo.Instance.TopRunData.Country;
		RaceManager race = RaceManager.Instance;
		// The ghosts are destroyed by now; their components still hold the data they replayed.
		List<SingleRaceHandleData> racers = new[] { mine, race.Character1.data, race.Character2.data }.OrderBy(r => r.time).ToList();
		for (int i = 0; i < cells.Length; i++)
		{
			SingleRaceHandleData r = racers[i];
			cells[i].Set(r.time, r.coutryCode, r.playerName, r.character, r.themeId, r == mine);
		}
	}

	public override void Hide()
	{
		base.Hide();
		UIModelController.Instance.ClearModels();
	}
}
