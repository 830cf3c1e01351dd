using UnityEngine;

/// <summary>
/// The "FreeRewardPopup": shows the offer FreeRewardManager filled, with its reward's icon and
/// amount; the close button only when the offer may be declined.
/// </summary>
public class FreeRewardPopup : UIBaseScreen
{
	[SerializeField]
	private UISprite iconSpr;
	[SerializeField]
	private UILabel amountLabel;
	[SerializeField]
	private GameObject closeBtn;

	public override void Show()
	{
		base.Show();
		FreeRewardPopupData data = FreeRewardManager.Instance.Data;
		switch (data.rewardType)
		{
		case FreeRewardType.viewcoins:
			iconSpr.spriteName = UIPosScalesAndNGUIAtlas.Instance.coin;
			break;
		case FreeRewardType.viewkeys:
			iconSpr.spriteName = UIPosScalesAndNGUIAtlas.Instance.key;
			break;
		case FreeRewardType.lifebuoy:
			iconSpr.spriteName = PropType.helmet.ToString();
			break;
		case FreeRewardType.multiply:
			iconSpr.spriteName = PropType.scorebooster.ToString();
			break;
		}
		amountLabel.text = data.num.ToString();
		closeBtn.SetActive(data.useCloseBtn);
	}
}
