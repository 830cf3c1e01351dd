using UnityEngine;

/// <summary>
/// One day's cell of the daily landing popup: its award, and whether it is received or due today.
/// </summary>
public class DailyLandingHelp : MonoBehaviour
{
	[SerializeField]
	private UILabel dayLabel;
	[SerializeField]
	private UILabel amountLabel;
	[SerializeField]
	private UISprite iconSpr;
	[SerializeField]
	private GameObject receivedMark;
	[SerializeField]
	private GameObject todayMark;

	private int day;

	/// <summary>
	/// day is 1-based. A range award shows as "min-max".
	/// </summary>
	public void Init(int day)
	{
		this.day = day;
		Chest.Entry award = DailyLandingAwards.awards[day - 1];
		dayLabel.text = "Day " + day;
		amountLabel.text = award.min == award.max ? award.min.ToString() : award.min + "-" + award.max;
		switch (award.itemType)
		{
		case CelebrationRewardType.coins:
			iconSpr.spriteName = UIPosScalesAndNGUIAtlas.Instance.coin;
			break;
		case CelebrationRewardType.keys:
			iconSpr.spriteName = UIPosScalesAndNGUIAtlas.Instance.key;
			break;
		case CelebrationRewardType.fragment:
			iconSpr.spriteName = UIPosScalesAndNGUIAtlas.Instance.fragment;
			break;
		case CelebrationRewardType.powerup:
			iconSpr.spriteName = award.propType.ToString();
			break;
		default:
			iconSpr.spriteName = award.upgradeTokenType.ToString();
			break;
		}
	}

	public void Refresh()
	{
		int received = GameDataInfo.Instance.DailyLandingDay;
		receivedMark.SetActive(day <= received);
		todayMark.SetActive(!GameDataInfo.Instance.HasReceivedDailyLandingToday && day == received + 1);
	}
}
