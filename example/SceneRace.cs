// The race screens: searching, the race HUD under the in-game UI, the results, and the ghost prefab.
using UnityEngine;

public static partial class Scene
{
	static partial void BuildRace()
	{
		GameObject ghost = Engine.AsPrefab(new GameObject("Ghost"));
		ghost.AddComponent<RacePlayer>();
		GameObject searching = Screen("SearchingUI", typeof(SearchingScreen));
		Set(searching.GetComponent<SearchingScreen>(), "ghostPrefab", ghost);
		Label(searching.transform, "Title", "Searching for opponents...");
		Button(searching.transform, "CancelButton").AddComponent<UIButtonChangeScreen>().screenChangeType = UIButtonChangeScreen.ScreenChangeType.GoBack;

		Transform ingame = uiRoot.Find("IngameUI");
		RaceHud hud = Obj("RaceHud", ingame, typeof(RaceHud)).GetComponent<RaceHud>();
		GameObject bar = Obj("RaceProgress", hud.transform, typeof(RacePorgress));
		UIEventListener.Get(Button(bar.transform, "QuitRaceButton")).onClick = go => hud.Cancel();
		RacePorgress progress = bar.GetComponent<RacePorgress>();
		UISprite bg = Sprite(bar.transform, "Bar", "race_bar");
		bg.width = 400;
		Set(progress, "bg", bg);
		Set(progress, "mine", Sprite(bar.transform, "Mine", "race_mine").transform);
		Set(progress, "other1", Sprite(bar.transform, "Other1", "race_other").transform);
		Set(progress, "other2", Sprite(bar.transform, "Other2", "race_other").transform);
		Set(progress, "rank", Label(bar.transform, "Place", ""));
		Set(hud, "progress", progress);
		CopyTransform[] nameplates = new CopyTransform[2];
		for (int i = 0; i < nameplates.Length; i++)
		{
			nameplates[i] = Obj("Nameplate" + i, hud.transform, typeof(CopyTransform)).GetComponent<CopyTransform>();
			Set(nameplates[i], "countrySpr", Sprite(nameplates[i].transform, "Country", ""));
			Set(nameplates[i], "nameLbl", Label(nameplates[i].transform, "Name", ""));
		}
		Set(hud, "nameplates", nameplates);

		RaceGameOverScreen over = Screen("RaceGameoverUI", typeof(RaceGameOverScreen)).GetComponent<RaceGameOverScreen>();
		RaceGameOverCell[] cells = new RaceGameOverCell[3];
		for (int i = 0; i < cells.Length; i++)
		{
			Transform row = Obj("Row" + i, over.transform).transform;
			row.localPosition = new Vector3(0, -60 * i, 0);
			cells[i] = row.gameObject.AddComponent<RaceGameOverCell>();
			Set(cells[i], "model", Obj("Model", row).transform);
			Set(cells[i], "score", Label(row, "Time", ""));
			Set(cells[i], "country", Sprite(row, "Country", ""));
			Set(cells[i], "playerName", Label(row, "Name", ""));
		}
		Set(over, "cells", cells);
		Button(over.transform, "HomeButton").AddComponent<UIButtonChangeScreen>().screenChangeType = UIButtonChangeScreen.ScreenChangeType.GoBack;
	}
}
