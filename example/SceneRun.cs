// The endless run's screens: the in-game HUD with its resume countdown, the SaveMe popup and the
// game-over screen.
using UnityEngine;

public static partial class Scene
{
	/// <summary>
	/// Builds the in-game HUD countdown, the SaveMe popup and the endless game-over screen, handing
	/// each created label, button or sprite to its component through Set under a field name.
	/// </summary>
	static partial void BuildRun()
	{
		Transform ingame = Screen("IngameUI").transform;
		CountDownIngame countDown = Obj("CountDown", ingame, typeof(CountDownIngame)).GetComponent<CountDownIngame>();
		UILabel num = Label(countDown.transform, "Number", "3");
		UILabel start = Label(countDown.transform, "Start", "GET READY");
		// All three start disabled, so the countdown shows nothing and gets no Update until
		// something enables it.
		num.enabled = start.enabled = countDown.enabled = false;
		Set(countDown, "numLbl", num);
		Set(countDown, "startLbl", start);

		SaveMeManager saveMe = Screen(SaveMeManager.PopupName, typeof(SaveMeManager)).GetComponent<SaveMeManager>();
		Transform t = saveMe.transform;
		Label(t, "Title", "SAVE ME?");
		GameObject keys = Button(t, "KeysButton");
		keys.AddComponent<SaveMeButton>();
		// The price label is a child of the keys button and starts empty.
		Set(saveMe, "priceLabel", Label(keys.transform, "Price", ""));
		// Only this video button's SaveMeButton has watchVideo set to true; the keys button's
		// stays at its default.
		Set(Button(t, "VideoButton").AddComponent<SaveMeButton>(), "watchVideo", true);
		Set(saveMe, "timeLabel", Label(t, "Time", ""));
		Set(saveMe, "declineButton", Button(t, "DeclineButton"));

		GameOverTabHelper tabs = Screen(UIScreenController.EndlessGameOverName, typeof(GameOverTabHelper)).GetComponent<GameOverTabHelper>();
		t = tabs.transform;
		Label(t, "Title", "GAME OVER");
		Button(t, "HomeButton").AddComponent<UIButtonChangeScreen>().screenChangeType = UIButtonChangeScreen.ScreenChangeType.GoBack;
		Tab(tabs, "leaderhelm", "LEADERBOARD");
		// Tab returns the label, whose parent is the tab object, so the Flag sprite is a sibling
		// of the label inside the top run tab.
		Set(tabs, "_toprunTabFlag", Sprite(Tab(tabs, "toprun", "TOP RUN").transform.parent, "Flag", ""));
	}

	/// <summary>A game-over tab (tapped with `send EndlessGameoverUI LeaderhelmTapped` or `TopRunTapped`).</summary>
	static UILabel Tab(GameOverTabHelper tabs, string name, string text)
	{
		Transform tab = Obj(name + "Tab", tabs.transform).transform;
		Set(tabs, "_" + name + "TabActive", Sprite(tab, "Active", "tab_on").gameObject);
		Set(tabs, "_" + name + "TabInactive", Sprite(tab, "Inactive", "tab_off").gameObject);
		UILabel label = Label(tab, "Label", text);
		label.gameObject.AddComponent<UIAnchor>();
		Set(tabs, "_" + name + "TabLabel", label);
		return label;
	}
}
