/*
 * Displays the current player's own leaderboard row; SetData stores a PlayerInfo and redraws. A
 * null entry or rank -1 shows dashes with the flag from saved TopRunData. Ranks above 200 show as
 * "200+", e.g. 150 shows "150" and 350 shows "200+".
 */
using UnityEngine;

public class MyRankCell : RankCell 
{
	[SerializeField]
	private UILabel rankLbl;
	[SerializeField]
	private UILabel scoreLbl;
	[SerializeField]
	private UISprite coutrySpr;
	
	 PlayerInfo data;
	public override void SetData (PlayerInfo topRun)
	{
		data = topRun;
		UpdateUI();
	}
	public override void UpdateUI ()
	{

		if (data == null || data.rank == -1)
		{
			rankLbl.text = "--";
            scoreLbl.text = "-----";
            coutrySpr.spriteName = GameDataInfo.Instance.TopRunData.Country + "@2x";
			return;
		}

		if (data.rank <= 200)
		{
			rankLbl.text = data.rank.ToString();
		}
		else
		{
			rankLbl.text = "200+";
		}
		
		scoreLbl.text = data.highestScore.ToString();

        coutrySpr.spriteName = data.coutryCode+"@2x";
		
	}
}
