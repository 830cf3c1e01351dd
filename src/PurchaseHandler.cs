using System;

/// <summary>
/// Pays for characters, themes, attribute tiers, helmets and upgrades from the player's
/// currencies. When the player has too little, nothing changes and the not-enough popup opens.
/// </summary>
public class PurchaseHandler
{
	private static PurchaseHandler _instance;

	public static PurchaseHandler Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PurchaseHandler();
			}
			return _instance;
		}
	}

	private Action onUpgradePurchase;

	public void AddOnUpgradePurchase(Action callback)
	{
		onUpgradePurchase += callback;
	}

	public void RemoveOnUpgradePurchase(Action callback)
	{
		onUpgradePurchase -= callback;
	}

	private void UpgradePurchased()
	{
		if (onUpgradePurchase != null)
		{
			onUpgradePurchase();
		}
	}

	/// <summary>
	/// A custom theme is bought at its own price and also unlocks the character; theme 0 is the
	/// character's own price.
	/// </summary>
	public void PurchaseCharacter(Characters.CharacterType type, int themeId)
	{
		GameDataInfo data = GameDataInfo.Instance;
		Characters.Model model = Characters.characterData[type];
		CharacterTheme theme = CharacterThemes.GetThemeForCharacter(type, themeId);
		Characters.UnlockType unlockType = theme != null ? theme.unlockType : model.unlockType;
		int price = theme != null ? theme.price : model.Price;
		if (!data.SpendCurrency(unlockType, price))
		{
			CharacterScreenManager.Instance.CharacterPurchaseFailure();
			ShowNotEnough(unlockType.ToString());
			return;
		}
		data.UnlockCharacter(type);
		if (theme != null)
		{
			data.UnlockTheme(type, themeId);
		}
		TasksManager.Instance.PlayerDidThis(TaskTarget.HaveCharacters, data.UnlockedCharacterCount(), -1);
		CharacterScreenManager.Instance.CharacterPurchaseSuccessful(type, themeId);
	}

	/// <summary>
	/// Raises the shown character's tier of that attribute by one for the tokens its Upgrades
	/// price asks at the current tier.
	/// </summary>
	public void PurchaseAttribute(AttributeType type, UpgradeButton button)
	{
		GameDataInfo data = GameDataInfo.Instance;
		Characters.CharacterType character = CharacterScreenManager.Instance.CurrentShowCharacterType;
		int tier = data.GetTiersOfCurrentCharacter(character, type);
		int price = Upgrades.upgrades[data.ConvertAttributeTypeToPropType(type)].getPrice(tier);
		int tokens = data.GetAttributeTokenAmount(type);
		if (tokens < price)
		{
			button.PurchaseFailure();
			ShowNotEnough(type + " tokens");
			return;
		}
		data.SetAttributeTokenAmount(type, tokens - price);
		data.SetCurrentCharacterAttributeTier(character, type, tier + 1);
		button.PurchaseSuccessful();
		UpgradePurchased();
	}

	/// <summary>
	/// A bundle of button.number helmets for coins; the button adds them on success.
	/// </summary>
	public void PurchaseHelmet(BuyHelmetButton button)
	{
		int price = Upgrades.upgrades[PropType.helmet].getPrice(0) * button.number;
		if (!GameDataInfo.Instance.SpendCurrency(Characters.UnlockType.coins, price))
		{
			button.PurchaseFailure();
			ShowNotEnough("coins");
			return;
		}
		button.PurchaseSuccessful();
	}

	/// <summary>
	/// One more unit of the upgrade for coins, priced by the amount already owned.
	/// </summary>
	public void PurchaseUpgrade(PropType type, Action failure, Action success)
	{
		GameDataInfo data = GameDataInfo.Instance;
		int price = Upgrades.upgrades[type].getPrice(data.GetUpgradeAmount(type));
		if (!data.SpendCurrency(Characters.UnlockType.coins, price))
		{
			failure();
			ShowNotEnough("coins");
			return;
		}
		data.IncreaseUpgradeAmount(type, 1);
		UpgradePurchased();
		success();
	}

	/// <summary>
	/// Offers keys through the not-enough popup when the player has fewer than amount.
	/// </summary>
	public void PurchaseKeysIfNeeded(int amount)
	{
		if (GameDataInfo.Instance.amountOfKeys < amount)
		{
			ShowNotEnough("keys");
		}
	}

	/// <summary>
	/// Chests give every currency, so the popup's button leads to the chest screen.
	/// </summary>
	private void ShowNotEnough(string what)
	{
		InAppManager.instance.SetPopupData(new PopupData("Not Enough " + what, "You don't have enough " + what + ". Open chests to get more!", "ChestScreen"));
		UIScreenController.Instance.PushPopup("NotEnoughPopup");
	}
}
