using System.Collections;
using System.IO;
using System.Threading;
using Parse;
using UnityEngine;

/// <summary>
/// Signs in to Parse, picks the two opponents around the player's record (ghost files for those
/// not found online), then starts the race.
/// </summary>
public class SearchingScreen : UIBaseScreen
{
	[SerializeField]
	GameObject ghostPrefab;

	int loaded;

	public override void Show()
	{
		base.Show();
		StartCoroutine(Search());
	}

	IEnumerator Search()
	{
		ParseController parse = ParseController.Instance;
		yield return parse.SignOrLoggin();
		while (parse.IsInWaiting()) yield return null;
		string tag = Record.Instance.RankTag;
		parse.GetAroundMyRanking(tag);
		while (parse.IsInWaiting()) yield return null;
		SingleRaceHandleData[] found = new SingleRaceHandleData[2];
		if (parse.CaclTwoOtherPlayer(tag, 1))
		{
			while (parse.IsInWaiting()) yield return null;
			ParseObject[] records = { parse.PO1, parse.PO2 };
			int asked = 0;
			loaded = 0;
			for (int i = 0; i < 2; i++)
			{
				if (records[i] != null)
				{
					found[i] = new SingleRaceHandleData();
					// The callback runs on a worker thread once the name and country are in.
					found[i].GetFromParseObject(records[i], t => Interlocked.Increment(ref loaded));
					asked++;
				}
			}
			while (loaded < asked) yield return null;
		}
		for (int i = 0; i < 2; i++)
		{
			SingleRaceHandleData data = found[i] ?? LocalGhost(i + 1);
			RacePlayer ghost = Instantiate(ghostPrefab).GetComponent<RacePlayer>();
			ghost.data = data;
			RaceManager.Instance.SetOtherCharacter(ghost, data, i);
		}
		Game.Instance.StartNewRun(true);
		UIScreenController.Instance.SwitchScreen("IngameUI");
	}

	/// <summary>A random one of the ghost files copied at boot, "time1_*" or "time2_*".</summary>
	static SingleRaceHandleData LocalGhost(int id)
	{
		string[] files = Directory.GetFiles(Application.persistentDataPath + "/Races", "time" + id + "_*");
		return new SingleRaceHandleData().Parse(File.ReadAllText(files[Random.Range(0, files.Length)]));
	}
}
