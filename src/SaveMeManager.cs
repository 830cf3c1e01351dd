using UnityEngine;

/// <summary>
/// The SaveMe popup offered at death in an endless run: revive for keys or a reward video, or
/// decline. Declining, or letting waitSeconds pass, ends the run through SkipRevive. The wait
/// stops while a video runs or the not-enough popup is open.
/// </summary>
public class SaveMeManager : UIBaseScreen
{
	public const string PopupName = "SaveMePopup";

	public static int _numberOfUsedKeysInCurrentRun = 0;
	public static bool IS_PURCHASE_MADE_FROM_INGAME = false;
	public static bool IS_PURCHASE_RUNNING_INGAME = false;
	private static bool isOffering = false;

	[SerializeField]
	private UILabel priceLabel;
	[SerializeField]
	private UILabel timeLabel;
	[SerializeField]
	private GameObject declineButton;
	[SerializeField]
	private float waitSeconds = 5f;

	private float timeLeft;

	/// <summary>
	/// The price doubles with each key revive: 1, 2, 4, ... as the used keys go 0, 1, 3, ...
	/// </summary>
	public static int KeyPrice
	{
		get { return _numberOfUsedKeysInCurrentRun + 1; }
	}

	public static void ResetSaveMeForNewRun()
	{
		_numberOfUsedKeysInCurrentRun = 0;
		IS_PURCHASE_MADE_FROM_INGAME = false;
		IS_PURCHASE_RUNNING_INGAME = false;
		isOffering = false;
	}

	/// <summary>
	/// Offline neither a video nor a key purchase can run, so the popup needs enough keys.
	/// </summary>
	public static bool IsSaveMePopupEnabled()
	{
		return UIScreenController.Instance.CheckNetwork() || GameDataInfo.Instance.amountOfKeys >= KeyPrice;
	}

	public override void Init()
	{
		base.Init();
		UIEventListener.Get(declineButton).onClick = OnDeclineClick;
	}

	void OnEnable()
	{
		RiseSdkListener.OnRewardAdEvent -= OnRewardAd;
		RiseSdkListener.OnRewardAdEvent += OnRewardAd;
	}

	void OnDisable()
	{
		RiseSdkListener.OnRewardAdEvent -= OnRewardAd;
	}

	/// <summary>
	/// A revive video closing without its reward lets the wait go on.
	/// </summary>
	void OnRewardAd(RiseSdk.AdEventType type, int id, string tag)
	{
		if (type == RiseSdk.AdEventType.RewardedAdClosed && id == 2)
		{
			IS_PURCHASE_RUNNING_INGAME = false;
		}
	}

	public override void Show()
	{
		base.Show();
		isOffering = true;
		timeLeft = waitSeconds;
		priceLabel.text = KeyPrice.ToString();
		timeLabel.text = Mathf.CeilToInt(timeLeft).ToString();
	}

	void Update()
	{
		if (!isOffering || IS_PURCHASE_RUNNING_INGAME)
		{
			return;
		}
		timeLeft -= Time.deltaTime;
		timeLabel.text = Mathf.CeilToInt(timeLeft).ToString();
		if (timeLeft <= 0f)
		{
			SkipRevive();
		}
	}

	void OnDeclineClick(GameObject go)
	{
		SkipRevive();
	}

	/// <summary>
	/// Pays the key price when the player holds enough keys. False leaves everything unchanged.
	/// </summary>
	public static bool TryPayKeys()
	{
		int price = KeyPrice;
		if (GameDataInfo.Instance.amountOfKeys < price)
		{
			return false;
		}
		GameDataInfo.Instance.amountOfKeys -= price;
		_numberOfUsedKeysInCurrentRun += price;
		return true;
	}

	/// <summary>
	/// After the key purchase made from the popup: pays with the new keys and revives.
	/// </summary>
	public static void SendReviveIfPurchaseSucceeded()
	{
		IS_PURCHASE_MADE_FROM_INGAME = false;
		IS_PURCHASE_RUNNING_INGAME = false;
		if (TryPayKeys())
		{
			Revive();
		}
		else
		{
			SkipRevive();
		}
	}

	/// <summary>
	/// Only a purchase made from the popup ends the run; other failed purchases are ignored.
	/// </summary>
	public static void SkipReviveIfPurchaseFailed()
	{
		if (!IS_PURCHASE_MADE_FROM_INGAME)
		{
			return;
		}
		IS_PURCHASE_MADE_FROM_INGAME = false;
		IS_PURCHASE_RUNNING_INGAME = false;
		SkipRevive();
	}

	/// <summary>
	/// Does nothing once the offer is over, e.g. a video finishing after the popup timed out.
	/// </summary>
	public static void Revive()
	{
		if (!isOffering)
		{
			return;
		}
		isOffering = false;
		IS_PURCHASE_RUNNING_INGAME = false;
		UIScreenController.Instance.ClosePopup(PopupName);
		EndlessManager.Instance.Revive();
	}

	public static void SkipRevive()
	{
		if (!isOffering)
		{
			return;
		}
		isOffering = false;
		IS_PURCHASE_RUNNING_INGAME = false;
		UIScreenController.Instance.ClosePopup(PopupName);
		EndlessManager.Instance.StartCoroutine(EndlessManager.Instance.SkipRevive());
	}
}
