// The economy's screens and popups: character screen, chest screen, chest popup, daily rewards,
// not-enough, free-reward and task popups.
using System;
using UnityEngine;

public static partial class Scene
{
	static partial void BuildEconomy()
	{
		void Coinbox(UIBaseScreen s)
		{
			Set(s, "coinsLabel", Label(s.transform, "Coins", "0"));
			Set(s, "keysLabel", Label(s.transform, "Keys", "0"));
		}
		GameObject Prefab(string name, params Type[] types)
		{
			return Engine.AsPrefab(Obj(name, null, types));
		}
		GameObject Group(Transform parent, string name) { return Obj(name, parent); }

		// ---- character screen ----
		CharacterScreen cs = Screen("CharacterScreen", typeof(CharacterScreen)).GetComponent<CharacterScreen>();
		Transform t = cs.transform;
		Coinbox(cs);
		Set(cs, "centerAnchor", Obj("CenterAnchor", t).transform);
		Set(cs, "petNameLbl", Label(t, "PetName", ""));
		UIEventListener.Get(Button(t, "LeftArrow")).onClick = go => cs.OnLeftArrowClick();
		UIEventListener.Get(Button(t, "RightArrow")).onClick = go => cs.OnRightArrowClick();

		GameObject sb = Engine.AsPrefab(Button(null, "SelectButton"));
		CharacterSelectButton select = sb.AddComponent<CharacterSelectButton>();
		Transform st = sb.transform;
		Set(select, "fillBgSpr", sb.GetComponent<UISprite>());
		Set(select, "selectGo", Group(st, "Select"));
		Set(select, "selectLbl", Label(st.Find("Select"), "Label", ""));
		Transform buy = Group(st, "Buy").transform;
		Set(select, "buyGo", buy.gameObject);
		Set(select, "buyAmountLbl", Label(buy, "Amount", ""));
		Set(select, "buyUnitSpr", Sprite(buy, "Unit", ""));
		Set(select, "buyYouHaveLbl", Label(buy, "YouHave", ""));
		Transform locked = Group(st, "Locked").transform;
		Set(select, "lockedGo", locked.gameObject);
		Set(select, "lockedAmountLbl", Label(locked, "Amount", ""));
		Set(select, "lockedUnitSpr", Sprite(locked, "Unit", ""));
		Set(select, "lockedYouHaveLbl", Label(locked, "YouHave", ""));
		Set(select, "lockDescripeLbl", Label(locked, "Description", ""));
		Set(cs, "characterSelectButtonPrefab", sb);

		CharacterThemesClothing clothing = Obj("Themes", t, typeof(CharacterThemesClothing)).GetComponent<CharacterThemesClothing>();
		CharacterThemeButton[] themes = new CharacterThemeButton[3];
		for (int i = 0; i < themes.Length; i++)
		{
			themes[i] = Button(clothing.transform, "Theme" + i).AddComponent<CharacterThemeButton>();
			Set(themes[i], "bgSpr", themes[i].GetComponent<UISprite>());
			Set(themes[i], "IconSpr", Sprite(themes[i].transform, "Icon", "theme_icon"));
		}
		Set(clothing, "themeButtons", themes);
		Set(cs, "_characterThemesClothing", clothing);

		AttributeCellsHelp attributes = Obj("Attributes", t, typeof(AttributeCellsHelp)).GetComponent<AttributeCellsHelp>();
		GameObject cellPrefab = Prefab("AttributeCell", typeof(AttributeCell));
		AttributeCell cell = cellPrefab.GetComponent<AttributeCell>();
		Set(cell, "iconSpr", Sprite(cellPrefab.transform, "Icon", ""));
		Set(cell, "describeLbl", Label(cellPrefab.transform, "Describe", ""));
		UISprite[] slots = new UISprite[6];
		for (int i = 0; i < slots.Length; i++) slots[i] = Sprite(cellPrefab.transform, "Slot" + i, "");
		Set(cell, "slots", slots);
		GameObject upgrade = Button(cellPrefab.transform, "Upgrade");
		Set(cell, "btnGo", upgrade);
		Set(cell, "upgradeButton", upgrade.AddComponent<UpgradeButton>());
		Set(cell, "iconInBtnSpr", Sprite(upgrade.transform, "Icon", ""));
		Set(cell, "needLbl", Label(upgrade.transform, "Need", ""));
		Set(cell, "haveLbl", Label(upgrade.transform, "Have", ""));
		Set(attributes, "attributeCellPrefab", cellPrefab);
		Set(attributes, "maskGo", Sprite(attributes.transform, "Mask", "locked_mask").gameObject);
		UIGrid grid = Obj("Grid", attributes.transform, typeof(UIGrid)).GetComponent<UIGrid>();
		grid.sorted = true;
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.cellHeight = 80f;
		Set(attributes, "grid", grid);
		Set(cs, "_attributeCellsHelp", attributes);

		BuyHelmetButton helmet = Button(t, "BuyHelmet").AddComponent<BuyHelmetButton>();
		helmet.number = 5;
		Set(helmet, "amountLabel", Label(helmet.transform, "Amount", "0"));
		Set(helmet, "priceLabel", Label(helmet.transform, "Price", ""));

		// ---- chest screen ----
		ChestScreen chests = Screen("ChestScreen", typeof(ChestScreen)).GetComponent<ChestScreen>();
		t = chests.transform;
		Coinbox(chests);
		CountDownTime CountDown(Transform parent)
		{
			CountDownTime c = Obj("CountDown", parent, typeof(CountDownTime)).GetComponent<CountDownTime>();
			Set(c, "format", "{0:00}:{1:00}:{2:00}");
			Set(c, "label", Label(c.transform, "Time", ""));
			Set(c, "willAnimate", true);
			c.gameObject.SetActive(false);
			return c;
		}
		TweenRotation Wobble(UISprite chest)
		{
			TweenRotation tr = chest.gameObject.AddComponent<TweenRotation>();
			tr.style = UITweener.Style.PingPong;
			tr.from = new Vector3(0, 0, -10);
			tr.to = new Vector3(0, 0, 10);
			tr.duration = 0.5f;
			tr.enabled = false;
			return tr;
		}

		CopperChestHelp copper = Obj("Copper", t, typeof(CopperChestHelp)).GetComponent<CopperChestHelp>();
		UISprite copperSpr = Sprite(copper.transform, "Chest", "chest_copper");
		Set(copper, "bgSpr", copperSpr);
		Set(copper, "tr", Wobble(copperSpr));
		Set(copper, "countDown", CountDown(copper.transform));
		GameObject view = Button(copper.transform, "ViewButton");
		UIEventListener.Get(view).onClick = go => copper.OnFreeViewClick();
		Set(copper, "viewBtn", view);
		GameObject openCopper = Button(copper.transform, "OpenButton");
		UIEventListener.Get(openCopper).onClick = go => copper.OnOpenButtonClick();
		Set(copper, "openBtn", openCopper);
		Set(chests, "copperHelp", copper);

		SliverChestContainerHelp sliver = Obj("Sliver", t, typeof(SliverChestContainerHelp)).GetComponent<SliverChestContainerHelp>();
		UISprite sliverSpr = Sprite(sliver.transform, "Chest", "Talking_icon_bxhui");
		Set(sliver, "currentChestSpr", sliverSpr);
		Set(sliver, "tr", Wobble(sliverSpr));
		Set(sliver, "countDown", CountDown(sliver.transform));
		GameObject ob = Button(sliver.transform, "OpenButton");
		ChestOpenButton open = ob.AddComponent<ChestOpenButton>();
		Set(open, "boxCollider", ob.GetComponent<BoxCollider>());
		string[] states = { "buyGo", "Buy", "openImmedediatelyGo", "OpenImmediately", "openGo", "Open", "openNowGo", "OpenNow" };
		for (int i = 0; i < states.Length; i += 2) Set(open, states[i], Label(ob.transform, states[i + 1], states[i + 1]).gameObject);
		Set(open, "buyPriceLbl", Label(ob.transform.Find("Buy"), "Price", ""));
		Set(open, "openPriceLbl", Label(ob.transform.Find("OpenImmediately"), "Price", ""));
		Set(sliver, "openbutton", open);

		ChestList list = Obj("ChestList", sliver.transform, typeof(ChestList)).GetComponent<ChestList>();
		UIPanel panel = list.gameObject.AddComponent<UIPanel>();
		panel.baseClipRegion = new Vector4(0, 0, 600, 150);
		Set(list, "scrollView", panel);
		Set(list, "table", Obj("Table", list.transform, typeof(UITable)).GetComponent<UITable>());
		list.transform.Find("Table").GetComponent<UITable>().sorted = true;
		GameObject left = Button(list.transform, "LeftArrow"), right = Button(list.transform, "RightArrow");
		UIEventListener.Get(left).onClick = go => list.OnLeftClick();
		UIEventListener.Get(right).onClick = go => list.OnRightClick();
		Set(list, "leftArrow", left);
		Set(list, "rightArrow", right);
		Set(list, "strength", 8f);
		GameObject slot = Prefab("ChestCell", typeof(ChestCell), typeof(BoxCollider));
		ChestCell chestCell = slot.GetComponent<ChestCell>();
		chestCell.collider = slot.GetComponent<BoxCollider>();
		chestCell.collider.size = new Vector3(150, 150, 0);
		Set(chestCell, "fillspr", Sprite(slot.transform, "Fill", ""));
		Set(chestCell, "normalGo", Sprite(slot.transform, "Normal", "slot_chest").gameObject);
		Set(chestCell, "emptyGo", Sprite(slot.transform, "Empty", "slot_empty").gameObject);
		GameObject unlock = Group(slot.transform, "Unlock");
		Set(chestCell, "unlockGo", unlock);
		Set(chestCell, "buyBtn", Label(unlock.transform, "BuyButton", "10 keys").gameObject);
		Set(chestCell, "unlockBtn", Sprite(unlock.transform, "LockedButton", "slot_locked").gameObject);
		Set(list, "chestCellPrefab", slot);
		Set(sliver, "chestList", list);
		Set(chests, "sliverHelp", sliver);

		GoldChestHelp gold = Obj("Gold", t, typeof(GoldChestHelp)).GetComponent<GoldChestHelp>();
		Sprite(gold.transform, "Chest", "chest_gold");
		GameObject goldBuy = Button(gold.transform, "BuyButton");
		UIEventListener.Get(goldBuy).onClick = go => gold.OnBuyButtonClick();
		Set(gold, "price", Label(goldBuy.transform, "Price", ""));
		Set(chests, "goldHelp", gold);

		// ---- chest popup ----
		ChestPopup popup = Screen("ChestPopup", typeof(ChestPopup)).GetComponent<ChestPopup>();
		GameObject skip = Button(popup.transform, "Skip");
		UIEventListener.Get(skip).onClick = go => popup.TapToEnd();
		Set(popup, "skipCollider", skip.GetComponent<BoxCollider>());
		foreach (string chest in new[] { "goldChest", "sliverChest", "copperChest" })
		{
			GameObject model = Prefab(chest);
			Clips(model, "down", "up");
			Set(popup, chest, model);
		}
		foreach (string reward in new[] { "coin", "key", "scoreboost", "startprint", "fragment", "cm", "ds", "dc", "fp" })
		{
			Set(popup, reward, Prefab(reward));
		}
		Set(popup, "Lable", Prefab("Lable", typeof(UILabel)));
		GameObject tap = Prefab("TapToEnd");
		Label(tap.transform, "Label", "");
		Set(popup, "tapToEnd", tap);

		// ---- daily rewards ----
		DailyLandingPopup daily = Screen("DailyRewardsPopup", typeof(DailyLandingPopup)).GetComponent<DailyLandingPopup>();
		DailyLandingHelp[] days = new DailyLandingHelp[7];
		for (int i = 0; i < days.Length; i++)
		{
			days[i] = Obj("Day" + (i + 1), daily.transform, typeof(DailyLandingHelp)).GetComponent<DailyLandingHelp>();
			Transform d = days[i].transform;
			Set(days[i], "dayLabel", Label(d, "Day", ""));
			Set(days[i], "amountLabel", Label(d, "Amount", ""));
			Set(days[i], "iconSpr", Sprite(d, "Icon", ""));
			Set(days[i], "receivedMark", Sprite(d, "Received", "mark_received").gameObject);
			Set(days[i], "todayMark", Sprite(d, "Today", "mark_today").gameObject);
		}
		Set(daily, "helps", days);
		UIEventListener.Get(Button(daily.transform, "ReceiveButton")).onClick = go => daily.OnReceiceClick();
		UIEventListener.Get(Button(daily.transform, "Close")).onClick = go => UIScreenController.Instance.ClosePopup("DailyRewardsPopup");

		// ---- not enough ----
		NotEnoughPopup notEnough = Screen("NotEnoughPopup", typeof(NotEnoughPopup)).GetComponent<NotEnoughPopup>();
		Set(notEnough, "popupTitle", Label(notEnough.transform, "Title", ""));
		Set(notEnough, "popupDescription", Label(notEnough.transform, "Description", ""));
		GameObject buyButton = Button(notEnough.transform, "Buy");
		buyButton.AddComponent<UIButtonChangeScreen>();
		Set(notEnough, "buy", buyButton);
		UIEventListener.Get(Button(notEnough.transform, "Cancel")).onClick = go => notEnough.OnCancelClicked();

		// ---- free reward, tasks ----
		// FreeRewardManager is no component: the popup's buttons call it as their NGUI buttons would.
		FreeRewardPopup freePopup = Screen("FreeRewardPopup", typeof(FreeRewardPopup)).GetComponent<FreeRewardPopup>();
		Transform free = freePopup.transform;
		Label(free, "Title", "Free Reward");
		Set(freePopup, "iconSpr", Sprite(free, "Icon", ""));
		Set(freePopup, "amountLabel", Label(free, "Amount", ""));
		UIEventListener.Get(Button(free, "Get")).onClick = go => FreeRewardManager.Instance.OnGetClick();
		GameObject freeClose = Button(free, "Close");
		UIEventListener.Get(freeClose).onClick = go => FreeRewardManager.Instance.OnCloseClick();
		Set(freePopup, "closeBtn", freeClose);

		Transform task = Screen("Task_Popup").transform;
		Label(task, "Title", "Task complete!");
		UIEventListener.Get(Button(task, "Close")).onClick = go => UIScreenController.Instance.ClosePopup("Task_Popup");
	}
}
