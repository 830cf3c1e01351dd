/*
 * Keeps all of the player's progress in one SaveData object, read from PlayerPrefs as JSON the
 * first time Instance is used, with the top-run profile stored under a second key. Every setter
 * and mutating method changes that object in memory and only sets the dirty flag; nothing reaches
 * PlayerPrefs until SaveIfDirty runs, except the daily landing payout, which saves at once. Chest
 * timers are kept as UTC ticks and daily counters as local-midnight ticks, so an untouched field
 * of 0 reads as long past. Chest changes and powerup amount changes also raise events for the UI.
 */
using System;
using System.Collections.Generic;
using MiniJSONs;
using UnityEngine;

// The player's data, loaded from PlayerPrefs on first use and written back by SaveIfDirty.
public class GameDataInfo
{
	private const string SaveKey = "GameDataInfo";
	private const string TopRunKey = "TopRunData";
	private const int AttributeCount = 4;

	// While the copper timer runs, a video may open the chest this long after the last opening, a few times a day.
	private const int CopperFreeViewMinutes = 30;
	private const int CopperFreeViewsPerDay = 3;

	/// <summary>
	/// Sizes the per-character arrays below, so the saved arrays match the enum at the time they
	/// are created.
	/// </summary>
	private static readonly int CharacterTypeCount = Enum.GetValues(typeof(Characters.CharacterType)).Length;

	// Times are UTC ticks, dates local-day ticks; 0 means never.
	[Serializable]
	private class SaveData
	{
		public int coins;
		public int keys;
		public int fragments;
		public int[] tokens = new int[AttributeCount];
		public int[] upgrades = new int[Enum.GetValues(typeof(PropType)).Length];
		public List<int> unlockedCharacters = new List<int>();
		// character * 100 + theme id
		public List<int> unlockedThemes = new List<int>();
		public int currentCharacter;
		public int currentThemeIndex;
		public int[] lastThemes = new int[CharacterTypeCount];
		// character * 4 + attribute
		public int[] tiers = new int[CharacterTypeCount * AttributeCount];
		public bool tutorialCompleted;
		public bool isFirstOpenDay;
		public long firstInstallDate;
		public int weeklyHighestScore;
		public string pendingTopRun = string.Empty;
		public long copperOpenTime;
		public int copperFreeViews;
		public long copperFreeViewDay;
		public long sliverStartTime;
		/// <summary>
		/// Starts at 1, so a fresh save holds one sliver container.
		/// </summary>
		public int sliverContainerCount = 1;
		public bool canOpenNow;
		public int copperChestsOpened;
		public int sliverChestsOpened;
		public int goldChestsOpened;
		public int dailyLandingDay;
		public long dailyLandingDate;
		public List<int> taskProgress = new List<int>();
		public List<int> achievementProgress = new List<int>();
	}

	private static GameDataInfo _instance;

	public static GameDataInfo Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameDataInfo();
				// Load runs before the instance is returned, so no caller ever sees data as null.
				_instance.Load();
			}
			return _instance;
		}
	}

	private SaveData data;
	private TopRunData topRunData;
	/// <summary>
	/// Parsed copy of data.pendingTopRun, built lazily by PendingTopRun.
	/// </summary>
	private TopRunListAdapter pendingTopRun;
	private bool dirty;

	public event Action onPowerupAmountChanged;
	public Action OnOpenChestEvent;

	// Prompts the main menu shows once per start.
	public bool shouldShowDailyLandingPopup;
	public bool hasShowDailyLandingPopup;
	public bool shouldShowTaskPopup;
	public bool hasShownTaskPopup;
	public bool shouldShowPlayerMenuPopup;
	public bool hasShownPlayerMenuPopup;

	private void Load()
	{
		string json = PlayerPrefs.GetString(SaveKey, string.Empty);
		// An empty string means there was no save yet, and a new SaveData with its field defaults
		// is used.
		data = string.IsNullOrEmpty(json) ? new SaveData() : JsonUtility.FromJson<SaveData>(json);
		topRunData = new TopRunData();
		IDictionary<string, object> info = Json.Deserialize(PlayerPrefs.GetString(TopRunKey, string.Empty)) as IDictionary<string, object>;
		if (info != null)
		{
			topRunData.PopulateFromJson(info);
		}
		else
		{
			// Random.Range with ints excludes its upper bound, so names run from Player1000 to
			// Player9999; dirty makes the new name persist on the next save.
			topRunData.playerName = "Player" + UnityEngine.Random.Range(1000, 10000);
			dirty = true;
		}
		// Decided once per load, so the popup is offered again only after a restart on a new day.
		shouldShowDailyLandingPopup = !HasReceivedDailyLandingToday;
	}

	public void SaveIfDirty()
	{
		if (!dirty)
			return;
		// Both keys and the disk flush are written together, and dirty is cleared only after they
		// are done.
		PlayerPrefs.SetString(SaveKey, JsonUtility.ToJson(data));
		PlayerPrefs.SetString(TopRunKey, topRunData.ToUserInfo());
		PlayerPrefs.Save();
		dirty = false;
	}

	/// <summary>
	/// Needed after editing the lists from TaskProgress or AchievementProgress in place, because
	/// those changes do not set dirty.
	/// </summary>
	public void SetDirty()
	{
		dirty = true;
	}

	public int amountOfCoins
	{
		get { return data.coins; }
		set { data.coins = value; dirty = true; }
	}

	public int amountOfKeys
	{
		get { return data.keys; }
		set { data.keys = value; dirty = true; }
	}

	public int amountOfFragments
	{
		get { return data.fragments; }
		set { data.fragments = value; dirty = true; }
	}

	public int GetCurrencyAmount(Characters.UnlockType type)
	{
		switch (type)
		{
		case Characters.UnlockType.coins:
			return amountOfCoins;
		case Characters.UnlockType.keys:
			return amountOfKeys;
		case Characters.UnlockType.fragments:
			return amountOfFragments;
		}
		// Any other unlock type, such as free, counts as unlimited, so SpendCurrency succeeds for
		// it and subtracts nothing.
		return int.MaxValue;
	}

	public bool SpendCurrency(Characters.UnlockType type, int price)
	{
		// The check comes first, so a failed purchase leaves every currency unchanged.
		if (GetCurrencyAmount(type) < price)
			return false;
		switch (type)
		{
		case Characters.UnlockType.coins:
			amountOfCoins -= price;
			break;
		case Characters.UnlockType.keys:
			amountOfKeys -= price;
			break;
		case Characters.UnlockType.fragments:
			amountOfFragments -= price;
			break;
		}
		return true;
	}

	public int GetAttributeTokenAmount(AttributeType type)
	{
		return data.tokens[(int)type];
	}

	public void SetAttributeTokenAmount(AttributeType type, int amount)
	{
		data.tokens[(int)type] = amount;
		dirty = true;
	}

	public void IncreaseAttributeTokensAmount(AttributeType type, int amount)
	{
		SetAttributeTokenAmount(type, GetAttributeTokenAmount(type) + amount);
	}

	public int GetUpgradeAmount(PropType type)
	{
		return data.upgrades[(int)type];
	}

	public void IncreaseUpgradeAmount(PropType type, int amount)
	{
		data.upgrades[(int)type] += amount;
		dirty = true;
		if (onPowerupAmountChanged != null)
		{
			onPowerupAmountChanged();
		}
	}

	public void UseUpgrade(PropType type)
	{
		if (data.upgrades[(int)type] > 0)
		{
			// Going through IncreaseUpgradeAmount also marks dirty and raises
			// onPowerupAmountChanged; at 0 nothing happens, so the amount never drops below zero
			// this way.
			IncreaseUpgradeAmount(type, -1);
		}
	}

	public PropType ConvertAttributeTypeToPropType(AttributeType type)
	{
		// Relies on AttributeType listing its members in the order attributeCM to attributeFP; for
		// example, attribute 2 becomes 5 + 2 = 7, attributeDM.
		return PropType.attributeCM + (int)type;
	}

	public int currentCharacter
	{
		get { return data.currentCharacter; }
		set { data.currentCharacter = value; dirty = true; }
	}

	public int currentThemeIndex
	{
		get { return data.currentThemeIndex; }
		set { data.currentThemeIndex = value; dirty = true; }
	}

	public int GetIndexForLastSelectedTheme(Characters.CharacterType type)
	{
		return data.lastThemes[(int)type];
	}

	public void SetIndexForLastSelectedTheme(Characters.CharacterType type, int themeId)
	{
		data.lastThemes[(int)type] = themeId;
		dirty = true;
	}

	public bool IsCharacterTypeUnlock(Characters.CharacterType type)
	{
		return Characters.characterData[type].unlockType == Characters.UnlockType.free || data.unlockedCharacters.Contains((int)type);
	}

	public bool IsThemeUnlockedForCharacter(Characters.CharacterType type, int themeId)
	{
		CharacterTheme theme = CharacterThemes.GetThemeForCharacter(type, themeId);
		if (theme == null)
			return IsCharacterTypeUnlock(type);
		return theme.unlockType == Characters.UnlockType.free || data.unlockedThemes.Contains((int)type * 100 + themeId);
	}

	public void UnlockCharacter(Characters.CharacterType type)
	{
		if (!data.unlockedCharacters.Contains((int)type))
		{
			data.unlockedCharacters.Add((int)type);
			dirty = true;
		}
	}

	public void UnlockTheme(Characters.CharacterType type, int themeId)
	{
		if (!data.unlockedThemes.Contains((int)type * 100 + themeId))
		{
			data.unlockedThemes.Add((int)type * 100 + themeId);
			dirty = true;
		}
	}

	public int UnlockedCharacterCount()
	{
		return Characters.characterOrder.FindAll(IsCharacterTypeUnlock).Count;
	}

	public bool CanUnlockCharacterOrCTheme()
	{
		foreach (Characters.CharacterType type in Characters.characterOrder)
		{
			Characters.Model model = Characters.characterData[type];
			if (!IsCharacterTypeUnlock(type) && GetCurrencyAmount(model.unlockType) >= model.Price)
				return true;
			List<CharacterTheme> themes = CharacterThemes.TryGetCustomThemesForChar(type);
			// Starts at 1, so theme 0, the character's own look, is never offered for sale.
			for (int i = 1; themes != null && i < themes.Count; i++)
			{
				if (!IsThemeUnlockedForCharacter(type, i) && GetCurrencyAmount(themes[i].unlockType) >= themes[i].price)
					return true;
			}
		}
		return false;
	}

	public int GetNeedFragmentsSum()
	{
		int sum = 0;
		foreach (Characters.CharacterType type in Characters.characterOrder)
		{
			Characters.Model model = Characters.characterData[type];
			if (!IsCharacterTypeUnlock(type) && model.unlockType == Characters.UnlockType.fragments)
				sum += model.Price;
			List<CharacterTheme> themes = CharacterThemes.TryGetCustomThemesForChar(type);
			for (int i = 1; themes != null && i < themes.Count; i++)
			{
				if (!IsThemeUnlockedForCharacter(type, i) && themes[i].unlockType == Characters.UnlockType.fragments)
					sum += themes[i].price;
			}
		}
		// Goes negative when the player holds more fragments than all locked items need; for
		// example, 200 needed and 250 held gives -50.
		return sum - amountOfFragments;
	}

	public int GetTiersOfCurrentCharacter(Characters.CharacterType character, AttributeType type)
	{
		return data.tiers[(int)character * AttributeCount + (int)type];
	}

	public void SetCurrentCharacterAttributeTier(Characters.CharacterType character, AttributeType type, int tier)
	{
		data.tiers[(int)character * AttributeCount + (int)type] = tier;
		dirty = true;
	}

	public int GetTiersOfCurrentShowCharacter(AttributeType type)
	{
		return GetTiersOfCurrentCharacter(CharacterScreenManager.Instance.CurrentShowCharacterType, type);
	}

	public bool tutorialCompleted
	{
		get { return data.tutorialCompleted; }
		set
		{
			if (value && !data.tutorialCompleted)
			{
				// The player-menu prompt is raised only when the flag first changes from false to
				// true.
				shouldShowPlayerMenuPopup = true;
			}
			data.tutorialCompleted = value;
			dirty = true;
		}
	}

	public bool isFirstOpenDay
	{
		get { return data.isFirstOpenDay; }
		set { data.isFirstOpenDay = value; dirty = true; }
	}

	public DateTime firstInstallDate
	{
		// A stored 0 reads back as DateTime.MinValue.
		get { return new DateTime(data.firstInstallDate, DateTimeKind.Utc); }
		set { data.firstInstallDate = value.Ticks; dirty = true; }
	}

	public List<int> TaskProgress
	{
		get { return data.taskProgress; }
	}

	public List<int> AchievementProgress
	{
		get { return data.achievementProgress; }
	}

	public TopRunData TopRunData
	{
		get { return topRunData; }
	}

	public void TopRunDataHasChanged()
	{
		dirty = true;
	}

	public int weeklyHighestScore
	{
		get { return data.weeklyHighestScore; }
	}

	// The score the server accepted, kept by TopRunManager.PushScore under "Score".
	public void SetWeeklyHighestScore()
	{
		// When the key is missing, the default XORed with itself gives 0, which never replaces a
		// stored best of 0 or more.
		int pushed = PlayerPrefs.GetInt("Score", 9722) ^ 9722;
		if (pushed > data.weeklyHighestScore)
		{
			ResetWeeklyHighestScore(pushed);
		}
	}

	public void ResetWeeklyHighestScore(int score)
	{
		data.weeklyHighestScore = score;
		dirty = true;
	}

	public TopRunListAdapter PendingTopRun
	{
		get
		{
			// The stored string is parsed once and then cached; the setter replaces both the cache
			// and the string.
			if (pendingTopRun == null && !string.IsNullOrEmpty(data.pendingTopRun))
			{
				pendingTopRun = new TopRunListAdapter(null);
				pendingTopRun.PopulateFromString(data.pendingTopRun);
			}
			return pendingTopRun;
		}
		set
		{
			pendingTopRun = value;
			data.pendingTopRun = value == null ? string.Empty : value.ToString();
			dirty = true;
		}
	}

	private static DateTime UtcTime(long ticks)
	{
		return new DateTime(ticks, DateTimeKind.Utc);
	}

	private void ChestChanged()
	{
		dirty = true;
		if (OnOpenChestEvent != null)
		{
			OnOpenChestEvent();
		}
	}

	public int amountOfCopperChestsOpened
	{
		get { return data.copperChestsOpened; }
		set { data.copperChestsOpened = value; dirty = true; }
	}

	public int amountOfSliverChestsOpened
	{
		get { return data.sliverChestsOpened; }
		set { data.sliverChestsOpened = value; dirty = true; }
	}

	public int amountOfGoldChestsOpened
	{
		get { return data.goldChestsOpened; }
		set { data.goldChestsOpened = value; dirty = true; }
	}

	public TimeSpan CopperWaitingTime
	{
		// Negative once the chest is ready; with copperOpenTime at 0 the start is year 1, so a
		// fresh save can open at once.
		get { return UtcTime(data.copperOpenTime).AddHours(Chest._chestData[(int)Chest.Type.Copper].hours) - DateTime.UtcNow; }
	}

	public TimeSpan CoppeFreeViewWaitingTime
	{
		get { return UtcTime(data.copperOpenTime).AddMinutes(CopperFreeViewMinutes) - DateTime.UtcNow; }
	}

	private int CopperFreeViewsToday
	{
		// The count belongs to the local day it was taken on, so it reads as 0 from the next
		// midnight on.
		get { return data.copperFreeViewDay == DateTime.Today.Ticks ? data.copperFreeViews : 0; }
	}

	public bool CanOpenCopperChestWithFreeView()
	{
		return CopperWaitingTime.Ticks > 0 && CopperFreeViewsToday < CopperFreeViewsPerDay;
	}

	public void OpenCopperChest()
	{
		// Opening while the timer still runs can only have come from a video, so it uses up one of
		// today's free views.
		if (CopperWaitingTime.Ticks > 0)
		{
			data.copperFreeViews = CopperFreeViewsToday + 1;
			data.copperFreeViewDay = DateTime.Today.Ticks;
		}
		// Every opening, free or not, restarts both the copper timer and the 30-minute free-view
		// wait.
		data.copperOpenTime = DateTime.UtcNow.Ticks;
		ChestChanged();
	}

	public int SliverChestContainerCount
	{
		get { return data.sliverContainerCount; }
		set { data.sliverContainerCount = value; dirty = true; }
	}

	public bool CanOpenNow
	{
		get { return data.canOpenNow; }
		set { data.canOpenNow = value; dirty = true; }
	}

	public TimeSpan SliverWaitingTime
	{
		get { return UtcTime(data.sliverStartTime).AddHours(Chest._chestData[(int)Chest.Type.Sliver].hours) - DateTime.UtcNow; }
	}

	public void StartOpenSliverChest()
	{
		data.sliverStartTime = DateTime.UtcNow.Ticks;
		data.canOpenNow = false;
		ChestChanged();
	}

	public bool CanSliverOpenNow()
	{
		// A start time of 0 means no sliver timer is running, which is why the large negative wait
		// of an unset timer is not enough on its own.
		return data.sliverStartTime != 0 && SliverWaitingTime.Ticks <= 0;
	}

	public void OpenSliverChestImmediately()
	{
		// Unlike OpenSliverChest, this leaves canOpenNow as it is.
		data.sliverStartTime = 0;
		ChestChanged();
	}

	public void OpenSliverChest()
	{
		data.sliverStartTime = 0;
		data.canOpenNow = false;
		ChestChanged();
	}

	public bool HasReceivedDailyLandingToday
	{
		get { return data.dailyLandingDate == DateTime.Today.Ticks; }
	}

	// Days received in the streak; a missed day or a finished week starts again at 0.
	public int DailyLandingDay
	{
		get
		{
			if (HasReceivedDailyLandingToday)
				return data.dailyLandingDay;
			// A streak continues only from yesterday and only while there are awards left; for
			// example, day 3 claimed yesterday with 7 awards returns 3, but day 7 returns 0 and
			// the week starts over.
			if (data.dailyLandingDate == DateTime.Today.AddDays(-1).Ticks && data.dailyLandingDay < DailyLandingAwards.awards.Length)
				return data.dailyLandingDay;
			return 0;
		}
	}

	public void ReceiveDailyLandingPayout(Action onDone)
	{
		if (!HasReceivedDailyLandingToday)
		{
			int day = DailyLandingDay;
			Chest.Entry award = DailyLandingAwards.awards[day];
			// Random.Range with ints excludes its upper bound, so the + 1 makes max reachable; min
			// 50 and max 100 gives 50 to 100.
			int amount = UnityEngine.Random.Range(award.min, award.max + 1);
			switch (award.itemType)
			{
			case CelebrationRewardType.coins:
				amountOfCoins += amount;
				break;
			case CelebrationRewardType.keys:
				amountOfKeys += amount;
				break;
			case CelebrationRewardType.powerup:
				IncreaseUpgradeAmount(award.propType, amount);
				break;
			case CelebrationRewardType.fragment:
				amountOfFragments += amount;
				break;
			case CelebrationRewardType.AttributeToken:
				IncreaseAttributeTokensAmount(award.upgradeTokenType, amount);
				break;
			}
			// The streak position and the date are stored together, so a second call on the same
			// day pays nothing.
			data.dailyLandingDay = day + 1;
			data.dailyLandingDate = DateTime.Today.Ticks;
			dirty = true;
			// Saved straight away so a reward that was already paid out cannot be claimed again
			// after a restart.
			SaveIfDirty();
		}
		// onDone runs whether or not anything was paid, so callers can always rely on it.
		if (onDone != null)
		{
			onDone();
		}
	}

}
