/*
 * Drives the economy screens through host commands and checks coins, keys, tokens, tiers and chest
 * waits in the player data after each tap, then tests the chest price, roll and waiting rules on
 * their own. Run pairs a command with a snapshot of the scene's text, so one call both acts and
 * yields what the assertions search. Pass rewrites saved chest times in the private player data so
 * that waits expire without real time passing. All tests but the price rule start from a fresh
 * save. The tests that edit the static chest tables reload them from file in finally blocks, since
 * those tables outlive each test in the one shared process.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Characters, chests, chest popup, purchases and rewards, daily landing, debug panel, chest
// tables; then the rules they rest on.
[Collection("engine")]
public class EconomyTests
{
	/// <summary>
	/// Matches static and instance members of any visibility, so reflection can reach private
	/// fields such as the player data's data object and the chest popup's copperChest model.
	/// </summary>
	const BindingFlags Any = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static GameDataInfo Data { get { return GameDataInfo.Instance; } }

	/// <summary>
	/// Returns the text of Host.Show(), which the assertions search for an object path followed by
	/// its label text.
	/// </summary>
	static string Run(string command)
	{
		Host.Run(command);
		return Host.Show();
	}

	/// <summary>
	/// The name may be a slash-separated path below the UI root. A name that matches no child makes
	/// Find return null and the gameObject read throw, so a misspelt name fails the test rather
	/// than reading false.
	/// </summary>
	static bool Shown(string name)
	{
		return UIScreenController.Instance.transform.Find(name).gameObject.activeSelf;
	}

	/// <summary>Moves a saved time (UTC ticks) of the chest state back, as if that much time had passed.</summary>
	static void Pass(string field, TimeSpan time)
	{
		// The named field must hold a long, or the unboxing cast throws. Subtracting the span's
		// ticks makes the saved time earlier: 31 minutes removes 18,600,000,000 ticks, enough to
		// end a 30-minute copper wait.
		object data = typeof(GameDataInfo).GetField("data", Any).GetValue(Data);
		FieldInfo f = data.GetType().GetField(field);
		f.SetValue(data, (long)f.GetValue(data) - time.Ticks);
	}

	static void OpenScreen(string name)
	{
		// UI Root is quoted because its name holds a space; the screen name follows as the message
		// argument.
		Host.Run("send \"UI Root\" PushScreen " + name);
	}

	[Fact]
	public void CharacterScreenBrowsesBuysAndUpgrades()
	{
		Play.Start();
		Data.amountOfCoins = 1500;
		OpenScreen("CharacterScreen");
		Assert.Contains("CharacterScreen/PetName: \"Cat\"", Host.Show());
		Assert.Contains("SelectButton(Clone)/Select/Label: \"Selected\"", Host.Show());

		// The tiger's attributes out of type order: rows still show their own type's max (CM 6, FP 4).
		Array.Reverse(Characters.characterData[Characters.CharacterType.tiger].attributes);
		string show = Run("tap RightArrow");
		Assert.Contains("PetName: \"Tiger\"", show);
		Assert.Contains("00CM/Slot5: [attribute_slot_1]", show);
		Assert.DoesNotContain("03FP/Slot4", show);
		// While the tiger is locked, its price sits under Buy and the Attributes/Mask overlay
		// shows; both change once it is bought.
		Assert.Contains("SelectButton(Clone)/Buy/Amount: \"1000\"", show);
		Assert.Contains("Attributes/Mask", show);

		// 1000 for the tiger, then 200 for the task "Own 2 characters".
		show = Run("tap SelectButton(Clone)");
		Assert.Equal(700, Data.amountOfCoins);
		Assert.Equal((int)Characters.CharacterType.tiger, Data.currentCharacter);
		Assert.Contains("Select/Label: \"Selected\"", show);
		Assert.DoesNotContain("Attributes/Mask", show);
		Assert.Contains("CharacterScreen/Coins: \"700\"", show);

		// With 15 CM tokens, the first upgrade takes 10 (15 - 10 = 5 left), fills slot 0 and
		// raises the next need to 20.
		Data.SetAttributeTokenAmount(AttributeType.CM, 15);
		show = Run("tap Grid/00CM/Upgrade");
		Assert.Equal(1, Data.GetTiersOfCurrentCharacter(Characters.CharacterType.tiger, AttributeType.CM));
		Assert.Equal(5, Data.GetAttributeTokenAmount(AttributeType.CM));
		Assert.Contains("00CM/Slot0: [attribute_slot_2]", show);
		Assert.Contains("00CM/Upgrade/Need: \"20\"", show);

		// The helmet takes 100 coins here (700 to 600).
		show = Run("tap BuyHelmet");
		Assert.Equal(600, Data.amountOfCoins);
		Assert.Contains("BuyHelmet/Amount: \"5\"", show);

		Run("tap LeftArrow");
		Run("tap SelectButton(Clone)");
		Assert.Equal((int)Characters.CharacterType.cat, Data.currentCharacter);
		show = Run("tap LeftArrow");
		Assert.Contains("PetName: \"Fox\"", show);
		show = Run("tap Themes/Theme1");
		Assert.Contains("Locked/Description: \"Collect 20 fragments from chests\"", show);
	}

	[Fact]
	public void ChestScreenOpensCopperGoldAndSilverAndBuysSlots()
	{
		Play.Start();
		// 600 coins and 40 keys cover the gold chest (20 keys), one silver start (500 coins), its
		// instant opening (5 keys) and a 10-key slot.
		Data.amountOfCoins = 600;
		Data.amountOfKeys = 40;
		OpenScreen("ChestScreen");
		Assert.Contains("Gold/BuyButton/Price: \"20\"", Host.Show());

		// Opening copper is free and starts its wait; once the popup ends, the countdown reads
		// 00:29:5x, just under 30 minutes.
		Run("tap Copper/OpenButton");
		Assert.True(Shown("ChestPopup"));
		Assert.True(Data.CopperWaitingTime.Ticks > 0);
		Assert.Contains("Copper/CountDown/Time: \"00:29:5", Run("send ChestPopup TapToEnd"));

		Run("tap Gold/BuyButton");
		Assert.True(Shown("ChestPopup"));
		Assert.Equal(Chest.Type.Gold, ChestScreenManager.chestTypeOfOpened);
		Run("send ChestPopup TapToEnd");
		int keys = Data.amountOfKeys, coins = Data.amountOfCoins;

		// The first tap pays 500 coins and starts a wait of about 2.5 hours; no popup yet, and an
		// open-now price of 5 keys shows.
		string show = Run("tap Sliver/OpenButton");
		Assert.Equal(coins - 500, Data.amountOfCoins);
		Assert.True(Data.SliverWaitingTime.TotalHours > 2.4);
		Assert.Contains("OpenImmediately/Price: \"5\"", show);
		// 5 keys paid, then the first silver chest gives 2 to 5.
		Run("tap Sliver/OpenButton");
		// At worst the new keys are keys - 5 + 2 = keys - 3; at best they are keys - 5 + 5 = keys.
		Assert.InRange(Data.amountOfKeys, keys - 3, keys);
		Assert.True(Shown("ChestPopup"));
		Assert.Equal(Chest.Type.Sliver, ChestScreenManager.chestTypeOfOpened);
		Assert.Contains("Sliver/OpenButton/Buy/Price: \"500\"", Run("send ChestPopup TapToEnd"));

		keys = Data.amountOfKeys;
		// Slot 001 costs 10 keys and adds a second silver container; the next locked slot, 002,
		// offers its own buy button.
		show = Run("tap ChestList/Table/001");
		Assert.Equal(keys - 10, Data.amountOfKeys);
		Assert.Equal(2, Data.SliverChestContainerCount);
		Assert.Contains("Table/002/Unlock/BuyButton", show);
		// The right arrow pages the slot list and brings up a left arrow, which pages back and
		// hides itself on the first page.
		show = Run("tap ChestList/RightArrow");
		Assert.Contains("ChestList/LeftArrow", show);
		Assert.DoesNotContain("ChestList/LeftArrow", Run("tap ChestList/LeftArrow"));
	}

	[Fact]
	public void ChestPopupGrantsTheRollAndTapEndsIt()
	{
		Play.Start();
		OpenScreen("ChestScreen");
		Run("tap Copper/OpenButton");
		// The first Skip leaves the popup up; 240 frames later the reward labels and the tap
		// prompt are shown.
		Run("tap Skip");
		Assert.True(Shown("ChestPopup"));
		Host.Frames(240);
		string show = Host.Show();
		// Copper's first roll is its first-open reward, so each grant falls in a fixed range on
		// top of a fresh save's zero.
		Assert.InRange(Data.amountOfCoins, 100, 300);
		Assert.InRange(Data.amountOfKeys, 1, 2);
		Assert.InRange(Data.GetAttributeTokenAmount(AttributeType.CM), 10, 20);
		Assert.Contains("Lable(Clone): \"X " + Data.amountOfCoins + "\"", show);
		Assert.Contains("TapToEnd(Clone)/Label: \"Tap To Continue\"", show);
		Assert.Contains("ChestScreen/Coins: \"" + Data.amountOfCoins + "\"", show);

		// Once the prompt is up, Skip closes the popup and removes the cloned reward labels and
		// the celebration models.
		show = Run("tap Skip");
		Assert.False(Shown("ChestPopup"));
		Assert.DoesNotContain("Lable(Clone)", show);
		Assert.Equal(0, UIModelController.Instance.CelebrationPopupAnchor.transform.childCount);

		// A chest model without an Animation still ends its roll.
		GameObject model = (GameObject)typeof(ChestPopup).GetField("copperChest", Any).GetValue(UIScreenController.Instance.transform.Find("ChestPopup").GetComponent<ChestPopup>());
		// DestroyImmediate removes the component before the next open, which a deferred Destroy
		// would not guarantee.
		UnityEngine.Object.DestroyImmediate(model.GetComponent<Animation>());
		Run("send Copper OnOpenButtonClick");
		Host.Frames(240);
		Assert.Contains("TapToEnd(Clone)/Label: \"Tap To Continue\"", Host.Show());
		Run("tap Skip");
		Assert.False(Shown("ChestPopup"));
	}

	[Fact]
	public void PaymentsAndRewardAdsGrantThroughSdkEvents()
	{
		Play.Start();
		// Payment id 5 grants 10 keys to a fresh save's zero.
		RiseSdkListener.RaisePayment(RiseSdk.PaymentResult.SUCCESS, 5);
		Assert.Equal(10, Data.amountOfKeys);

		// Reward ad 1 opens the free reward popup after a frame; its Get adds 2 keys (10 to 12).
		RiseSdk.Instance.ShowRewardAd(1);
		Host.Frames(2);
		Assert.True(Shown("FreeRewardPopup"));
		Run("tap FreeRewardPopup/Get");
		Assert.Equal(12, Data.amountOfKeys);

		// The free reward button's key comes with its finished video: not per tap, not unwatched.
		Run("tap FreeRewardButton");
		Run("tap FreeRewardButton");
		Assert.Equal(12, Data.amountOfKeys);
		// The flag is process-wide, so finally restores it even if the call throws. With no ad
		// available, the popup stays shut and no key is added.
		RiseSdk.TestRewardAvailable = false;
		try
		{
			RiseSdk.Instance.ShowRewardAd(5);
			Host.Frames(2);
		}
		finally
		{
			RiseSdk.TestRewardAvailable = true;
		}
		Assert.False(Shown("FreeRewardPopup"));
		Assert.Equal(12, Data.amountOfKeys);

		// Ad 5 finished: the popup offers 300 coins with no close button and hides the menu's free
		// reward button. Get adds the coins and one key (12 to 13).
		RiseSdk.Instance.ShowRewardAd(5);
		Host.Frames(2);
		Assert.True(Shown("FreeRewardPopup"));
		Assert.False(Host.Find("MainMenuUI").GetComponent<MainScreen>().FreeRewardBtn.activeSelf);
		string show = Host.Show();
		Assert.Contains("FreeRewardPopup/Icon: [icon_coin]", show);
		Assert.Contains("FreeRewardPopup/Amount: \"300\"", show);
		Assert.DoesNotContain("FreeRewardPopup/Close", show);
		Run("tap FreeRewardPopup/Get");
		Assert.False(Shown("FreeRewardPopup"));
		Assert.Equal(300, Data.amountOfCoins);
		Assert.Equal(13, Data.amountOfKeys);
		Run("send MainMenuUI FreeRewardOnClick");
		Assert.Equal(13, Data.amountOfKeys);

		// With no popup data the not-enough popup still shows; Cancel or Buy closes it in place.
		InAppManager.instance.SetPopupData(null);
		UIScreenController.Instance.PushPopup("NotEnoughPopup");
		Assert.True(Shown("NotEnoughPopup"));
		Run("tap NotEnoughPopup/Cancel");
		Assert.False(Shown("NotEnoughPopup"));
		UIScreenController.Instance.PushPopup("NotEnoughPopup");
		Run("tap NotEnoughPopup/Buy");
		Assert.False(Shown("NotEnoughPopup"));
		Assert.Equal("MainMenuUI", UIScreenController.Instance.GetTopScreenName());
	}

	[Fact]
	public void DailyLandingPaysOncePerDay()
	{
		Play.Start();
		Assert.True(Shown("DailyRewardsPopup"));
		Assert.Contains("Day1/Today", Host.Show());
		// Day 1 pays 200 coins and marks itself received; a second tap that day pays nothing.
		string show = Run("tap ReceiveButton");
		Assert.Equal(200, Data.amountOfCoins);
		Assert.Contains("Day1/Received", show);
		Assert.DoesNotContain("Today", show);
		Run("tap ReceiveButton");
		Assert.Equal(200, Data.amountOfCoins);
		Run("tap DailyRewardsPopup/Close");
		Assert.False(Shown("DailyRewardsPopup"));

		// A restart on the same save keeps the landing day at 1 and does not show the popup again
		// that day.
		Engine.Quit();
		Play.Start(false);
		Assert.False(Shown("DailyRewardsPopup"));
		Assert.Equal(1, Data.DailyLandingDay);
	}

	[Fact]
	public void DebugPanelTogglesBySwipesAndEditsValues()
	{
		Play.Start();
		DebugData panel = DebugData.Instance;
		// Up then left does not open the panel; down, left, right does, and up, down, left, right
		// closes it.
		Run("swipe up");
		Run("swipe left");
		Assert.False(panel.enabled);
		foreach (string dir in new[] { "down", "left", "right" }) Run("swipe " + dir);
		Assert.True(panel.enabled);

		// Each type command sets one field by index: 0 coins, 1 keys, 3 CM tokens, 8 the DC tier
		// of the character picked in the panel.
		Run("type 0 1500");
		Run("type 1 30");
		Run("type 3 7");
		Run("type 8 2");
		Assert.Equal(1500, Data.amountOfCoins);
		Assert.Equal(30, Data.amountOfKeys);
		Assert.Equal(7, Data.GetAttributeTokenAmount(AttributeType.CM));
		Assert.Equal(2, Data.GetTiersOfCurrentCharacter(Characters.CharacterType.cat, AttributeType.DC));
		// Picking index 1 moves the panel to the tiger, so the next tier edit leaves the cat's 2
		// in place.
		Run("pick 1");
		Run("type 8 3");
		Assert.Equal(3, Data.GetTiersOfCurrentCharacter(Characters.CharacterType.tiger, AttributeType.DC));
		Assert.Equal(2, Data.GetTiersOfCurrentCharacter(Characters.CharacterType.cat, AttributeType.DC));

		foreach (string dir in new[] { "up", "down", "left", "right" }) Run("swipe " + dir);
		Assert.False(panel.enabled);
	}

	[Fact]
	public void ChestTablesSaveAndLoadRoundTrip()
	{
		Play.Start();
		// The saves go under Application.dataPath, so it is pointed at a temp folder holding
		// Resources/Text/Chest, and the project's files are left alone.
		string dataPath = Application.dataPath;
		string copy = Path.Combine(Path.GetTempPath(), "runner-data-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Path.Combine(copy, "Resources", "Text", "Chest"));
		try
		{
			Application.dataPath = copy;
			Chest._prizeTables[1][2].weight = 9f;
			Chest._prizeTables[1][2].entries[0].max = 77;
			Chest._chestData[1].unit = 15;
			Assert.True(Chest.SavePrizeTables());
			Assert.True(Chest.SaveChestData());
			// Nulling both tables proves that LoadFile rebuilds them from the saved files.
			Chest._prizeTables = null;
			Chest._chestData = null;
			Chest.LoadFile();
			Assert.Equal(3, Chest._prizeTables.Length);
			Assert.Equal(9f, Chest._prizeTables[1][2].weight);
			Assert.Equal(77, Chest._prizeTables[1][2].entries[0].max);
			// Fields not edited, such as the entry's item type and the chest's 2.5 hours, must
			// come back unchanged.
			Assert.Equal(CelebrationRewardType.keys, Chest._prizeTables[1][2].entries[0].itemType);
			Assert.Equal(15, Chest._chestData[1].unit);
			Assert.Equal(2.5f, Chest._chestData[1].hours);
		}
		finally
		{
			// Restoring the path and reloading puts back the stock tables, which the following
			// tests share.
			Application.dataPath = dataPath;
			Chest.LoadFile();
			Directory.Delete(copy, true);
		}
	}

	// ---- rules ----

	[Fact]
	public void ChestPriceIsChargedPerStartedBlock()
	{
		// Only the tables are loaded; no scene is needed. The numbers fit one key per started 30
		// minutes: 90 minutes is 3 full blocks, 95 starts a 4th and 1 second starts the 1st.
		Chest.LoadFile();
		Chest.ChestData sliver = Chest._chestData[(int)Chest.Type.Sliver];
		Assert.Equal(4, sliver.CalcPriceForOpenInmmediately(TimeSpan.FromMinutes(95)));
		Assert.Equal(3, sliver.CalcPriceForOpenInmmediately(TimeSpan.FromMinutes(90)));
		Assert.Equal(1, sliver.CalcPriceForOpenInmmediately(TimeSpan.FromSeconds(1)));
		Assert.Equal(20, Chest._chestData[(int)Chest.Type.Gold].GetTotalPrice());
	}

	[Fact]
	public void RollsGiveFirstOpenRewardOncePerTierThenPickByWeight()
	{
		Play.Start();
		// On a fresh save, the first roll of each tier is its first-open reward, told apart by its
		// first entry's minimum: 100, 1000 and 300.
		Chest.PrizeEntry first = Chest.Roll(Chest.Type.Copper);
		Assert.Equal(100, first.entries[0].min);
		Assert.Equal(1000, Chest.Roll(Chest.Type.Gold).entries[0].min);
		Assert.Equal(300, Chest.Roll(Chest.Type.Sliver).entries[0].min);

		Chest.PrizeEntry[] table = Chest._prizeTables[0];
		try
		{
			// Later rolls pick by weight. The new array holds the same entry objects, so weights
			// set through table apply and IndexOf maps each pick back. With weights 1, 0, 3 over
			// 4000 rolls, entry 0 expects 4000 × 1/4 = 1000 picks and entry 1 none.
			Chest._prizeTables[0] = new[] { table[0], table[1], table[2] };
			table[0].weight = 1f;
			table[1].weight = 0f;
			table[2].weight = 3f;
			int[] picks = new int[3];
			for (int i = 0; i < 4000; i++) picks[Array.IndexOf(table, Chest.Roll(Chest.Type.Copper))]++;
			Assert.Equal(0, picks[1]);
			Assert.InRange(picks[0], 850, 1150);
		}
		finally
		{
			Chest.LoadFile();
		}
	}

	[Fact]
	public void ChestWaitingTimesDriveEachChestsState()
	{
		Play.Start();
		Data.amountOfCoins = 500;
		OpenScreen("ChestScreen");
		Run("send Copper OnOpenButtonClick");
		Run("send ChestPopup TapToEnd");
		// 31 minutes back passes the 30-minute copper wait, so the reopened screen offers the
		// video view button.
		Pass("copperOpenTime", TimeSpan.FromMinutes(31));
		Run("send \"UI Root\" GoBack");
		OpenScreen("ChestScreen");
		Assert.Contains("Copper/ViewButton", Host.Show());
		// The tap only asks for the video; its finished video opens the chest, counting one view.
		Run("tap Copper/ViewButton");
		Assert.True(Data.CoppeFreeViewWaitingTime.Ticks < 0);
		RiseSdk.Instance.ShowRewardAd(4);
		Host.Frames(2);
		Assert.True(Shown("ChestPopup"));
		Assert.True(Data.CoppeFreeViewWaitingTime.TotalMinutes > 29);
		object data = typeof(GameDataInfo).GetField("data", Any).GetValue(Data);
		Assert.Equal(1, data.GetType().GetField("copperFreeViews").GetValue(data));
		Run("send ChestPopup TapToEnd");
		// The wait reads 0.5 s, then -0.5 s: the view button is back on that frame.
		Pass("copperOpenTime", TimeSpan.FromMinutes(30) - TimeSpan.FromSeconds(0.5));
		// One frame on each side lets the screen read the wait before and after it crosses zero.
		Host.Frames(1);
		Pass("copperOpenTime", TimeSpan.FromSeconds(1));
		Host.Frames(1);
		Assert.Contains("Copper/ViewButton", Host.Show());
		// Five hours back clears every copper wait: the menu shows the free opened status, and the
		// chest screen offers a plain open button again.
		Pass("copperOpenTime", TimeSpan.FromHours(5));
		Assert.Contains("ChestStatus/Opened/Free", Run("send \"UI Root\" GoBack"));
		OpenScreen("ChestScreen");
		Assert.Contains("Copper/OpenButton", Host.Show());

		// Opening silver starts 2.5 hours, shown on the menu as 02:29:5x without the free icon.
		// Three hours back shows it opened but not free, and the chest screen then offers OpenNow.
		Run("tap Sliver/OpenButton");
		Run("send \"UI Root\" GoBack");
		Host.Frames(2);
		Assert.Contains("ChestStatus/Counting/Time: \"02:29:5", Host.Show());
		Assert.DoesNotContain("chest_free", Host.Show());
		Pass("sliverStartTime", TimeSpan.FromHours(3));
		Host.Frames(2);
		Assert.Contains("ChestStatus/Opened", Host.Show());
		Assert.DoesNotContain("ChestStatus/Opened/Free", Host.Show());
		OpenScreen("ChestScreen");
		Assert.Contains("Sliver/OpenButton/OpenNow", Host.Show());
	}

	[Fact]
	public void PurchasesWithTooFewCoinsOrKeysChangeNothing()
	{
		Play.Start();
		// 400 coins and 9 keys fall short of each price: 20 keys for gold, 10 for slot 001, 500
		// coins for a silver start. So each tap leaves coins, keys, slots and upgrades as they
		// were and opens the not-enough popup instead of the chest popup.
		Data.amountOfCoins = 400;
		Data.amountOfKeys = 9;
		OpenScreen("ChestScreen");
		Run("tap Gold/BuyButton");
		Run("tap ChestList/Table/001");
		Run("tap Sliver/OpenButton");
		Assert.Equal(9, Data.amountOfKeys);
		Assert.Equal(400, Data.amountOfCoins);
		Assert.Equal(1, Data.SliverChestContainerCount);
		Assert.Equal(0, Data.GetUpgradeAmount(PropType.sliverChest));
		Assert.False(Shown("ChestPopup"));
		Assert.True(Shown("NotEnoughPopup"));

		Run("tap Cancel");
		Assert.False(Shown("NotEnoughPopup"));
		// Buying the panda directly through the handler with these coins unlocks nothing and takes
		// no coins.
		PurchaseHandler.Instance.PurchaseCharacter(Characters.CharacterType.panda, 0);
		Assert.False(Data.IsCharacterTypeUnlock(Characters.CharacterType.panda));
		Assert.Equal(400, Data.amountOfCoins);
	}
}
