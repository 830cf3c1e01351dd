using System;

/// <summary>
/// Offers a free reward in the "FreeRewardPopup": SetFreeRewardType fills Data and opens the
/// popup, whose get button calls OnGetClick and whose close button calls OnCloseClick.
/// </summary>
public class FreeRewardManager
{
	private static FreeRewardManager _instance;

	public static FreeRewardManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new FreeRewardManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The offer the popup shows; null when none is open.
	/// </summary>
	public FreeRewardPopupData Data { get; private set; }

	public void SetFreeRewardType(FreeRewardType rewardType, int num, bool showAd = false, bool useCloseBtn = false, Action getCallback = null, Action closeCallback = null)
	{
		Data = new FreeRewardPopupData();
		Data.rewardType = rewardType;
		Data.num = num;
		Data.showAd = showAd;
		Data.useCloseBtn = useCloseBtn;
		Data.getCallback = getCallback;
		Data.closeCallback = closeCallback;
		UIScreenController.Instance.PushPopup("FreeRewardPopup");
	}

	/// <summary>
	/// Grants the reward (a lifebuoy is a helmet, multiply a score booster for the next run),
	/// closes the popup, then runs the get callback.
	/// </summary>
	public void OnGetClick()
	{
		FreeRewardPopupData offer = Data;
		Data = null;
		GameDataInfo data = GameDataInfo.Instance;
		switch (offer.rewardType)
		{
		case FreeRewardType.viewcoins:
			data.amountOfCoins += offer.num;
			break;
		case FreeRewardType.viewkeys:
			data.amountOfKeys += offer.num;
			break;
		case FreeRewardType.lifebuoy:
			data.IncreaseUpgradeAmount(PropType.helmet, offer.num);
			break;
		case FreeRewardType.multiply:
			data.IncreaseUpgradeAmount(PropType.scorebooster, offer.num);
			break;
		}
		if (offer.showAd)
		{
			RiseSdk.Instance.ShowAd("custom");
		}
		UIScreenController.Instance.ClosePopup();
		if (offer.getCallback != null)
		{
			offer.getCallback();
		}
	}

	/// <summary>
	/// Declines the offer: closes the popup and runs the close callback.
	/// </summary>
	public void OnCloseClick()
	{
		FreeRewardPopupData offer = Data;
		Data = null;
		UIScreenController.Instance.ClosePopup();
		if (offer.closeCallback != null)
		{
			offer.closeCallback();
		}
	}
}
