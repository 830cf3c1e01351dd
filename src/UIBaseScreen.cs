using UnityEngine;

/// <summary>
/// Base of the screens and popups that UIScreenController opens by GameObject name. Init runs
/// once before the first Show; Show and Hide activate and deactivate the GameObject.
/// </summary>
public class UIBaseScreen : MonoBehaviour
{
	[SerializeField]
	private UILabel coinsLabel;
	[SerializeField]
	private UILabel keysLabel;

	private bool showCoins;
	private bool showKeys;

	public bool IsInitialized { get; private set; }

	public virtual void Init()
	{
		IsInitialized = true;
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
		UpdateCoinbox();
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the coinbox labels asked for; they then follow the player's coins and keys.
	/// </summary>
	protected void InitializeCoinbox(bool coins, bool keys)
	{
		showCoins = coins;
		showKeys = keys;
		coinsLabel.gameObject.SetActive(coins);
		keysLabel.gameObject.SetActive(keys);
	}

	void LateUpdate()
	{
		UpdateCoinbox();
	}

	void UpdateCoinbox()
	{
		if (showCoins)
		{
			coinsLabel.text = GameDataInfo.Instance.amountOfCoins.ToString();
		}
		if (showKeys)
		{
			keysLabel.text = GameDataInfo.Instance.amountOfKeys.ToString();
		}
	}

	/// <summary>
	/// True when the screen is taller than the 320x480 design, e.g. 640x1136.
	/// </summary>
	public static bool IsOutOfProportion()
	{
		return (float)Screen.height / Screen.width > 480f / 320f;
	}
}
