// The online screens: the rank screen with its weekly high score table and medals, the rank loading
// popup and the no-network popup. TopRunManager and IvyHttpHelper create their own objects.
using UnityEngine;

public static partial class Scene
{
	static partial void BuildOnline()
	{
		RankScreen rank = Screen("RankScreen", typeof(RankScreen)).GetComponent<RankScreen>();
		Transform t = rank.transform;
		Label(t, "Title", "RANK");
		Button(t, "BackButton").AddComponent<UIButtonChangeScreen>().screenChangeType = UIButtonChangeScreen.ScreenChangeType.GoBack;
		// Only the score toggle reports: turning the medal toggle on turns the score toggle off.
		rank.toggleScore = Button(t, "ScoreToggle").AddComponent<UIToggle>();
		rank.toggleScore.group = 1;
		rank.toggleScore.onChange.Add(new EventDelegate(rank.ToggleGroupChange));
		Button(t, "MedalToggle").AddComponent<UIToggle>().group = 1;

		rank.highScore = Obj("HighScore", t, typeof(TopRunScrollView)).GetComponent<TopRunScrollView>();
		Transform h = rank.highScore.transform;
		Set(rank.highScore, "titleLbl", Label(h, "Title", ""));
		Set(rank.highScore, "myRankParent", Obj("MyRank", h));
		UITable table = Obj("Table", h, typeof(UITable)).GetComponent<UITable>();
		table.columns = 1;
		Set(rank.highScore, "table", table);
		GameObject timeLeft = Obj("TimeLeft", h);
		Set(rank.highScore, "timeLeft", timeLeft);
		Set(rank.highScore, "timeLbl", Label(timeLeft.transform, "Time", ""));
		timeLeft.SetActive(false);

		MyRankCell mine = Engine.AsPrefab(Obj("MyRankCell", null, typeof(MyRankCell))).GetComponent<MyRankCell>();
		Set(mine, "rankLbl", Label(mine.transform, "Rank", ""));
		Set(mine, "scoreLbl", Label(mine.transform, "Score", ""));
		Set(mine, "coutrySpr", Sprite(mine.transform, "Flag", ""));
		Set(rank.highScore, "myRankPrefab", mine.gameObject);

		TopRunCell row = Engine.AsPrefab(Obj("TopRunCell", null, typeof(TopRunCell))).GetComponent<TopRunCell>();
		Set(row, "fillSpr", Sprite(row.transform, "Fill", "rank_fill"));
		Set(row, "iconSpr", Sprite(row.transform, "Icon", ""));
		Set(row, "rankLbl", Label(row.transform, "Rank", ""));
		Set(row, "playerNamelbl", Label(row.transform, "Name", ""));
		Set(row, "scroeLbl", Label(row.transform, "Score", ""));
		Set(row, "coutrySpr", Sprite(row.transform, "Flag", ""));
		Set(rank.highScore, "rankcellPrefab", row.gameObject);

		TopRunTipCell tip = Engine.AsPrefab(Obj("TopRunTipCell", null, typeof(TopRunTipCell))).GetComponent<TopRunTipCell>();
		Set(tip, "title", Label(tip.transform, "Title", ""));
		Set(rank.highScore, "rankTipPrefab", tip.gameObject);

		rank.medal = Obj("Medal", t, typeof(MyMedalView)).GetComponent<MyMedalView>();
		Transform m = rank.medal.transform;
		Set(rank.medal, "titleLbl", Label(m, "Title", ""));
		Set(rank.medal, "goldAmountLbl", Label(m, "Gold", "--"));
		Set(rank.medal, "sliverAmountLbl", Label(m, "Silver", "--"));
		Set(rank.medal, "bronzeAmountLbl", Label(m, "Bronze", "--"));

		Label(Screen("RankLoadingPopup").transform, "Label", "LOADING...");
		GameObject noNetwork = Screen("NoNetworkPopup");
		Label(noNetwork.transform, "Label", "NO NETWORK CONNECTION");
		UIEventListener.Get(Button(noNetwork.transform, "OkButton")).onClick = go => UIScreenController.Instance.ClosePopup("NoNetworkPopup");
	}
}
