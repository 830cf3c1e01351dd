/*
 * Shows one leaderboard row: SetData stores a PlayerInfo and redraws at once, and UpdateUI picks a
 * medal icon by rank and fills rank, name, score and flag, or hides the row when no player is set.
 */
using UnityEngine;

public class TopRunCell : RankCell
{

    private PlayerInfo _data;



    //---------------------UI-------------------
    [SerializeField]
    UISprite fillSpr;

    [SerializeField]
    UISprite iconSpr;

    [SerializeField]
    UILabel rankLbl;

    [SerializeField]
    UILabel playerNamelbl;


    [SerializeField]
    UILabel scroeLbl;

    [SerializeField]
    UISprite coutrySpr;

    //const 
    private const string goldSpriteName = "icon_gold";
    private const string sliverSpriteName = "icon_silver";
    private const string bronzeSpriteName = "icon_bronze";



    public override void SetData(PlayerInfo topRun)
    {
        _data = topRun;
        UpdateUI();
    }

    public override void UpdateUI()
    {
        // A null player resets the labels and flag, then deactivates the row's GameObject; nothing
        // in this class sets it active again.
        if(_data == null) {

            rankLbl.text = "-";
            playerNamelbl.text = "----";
            scroeLbl.text = "-----";
            coutrySpr.spriteName = string.Empty;
            NGUITools.SetActive(this.gameObject, false);
            return;
        }


        // The rank tests run in order, so 3 or below (including 0 or negatives) gets gold, 4 to 10
        // silver, and above 10 bronze; rank 7 fails the first test and gets silver.
        if(_data.rank <= 3) {
            iconSpr.spriteName = goldSpriteName;
        }

        else if(_data.rank <= 10) {
            iconSpr.spriteName = sliverSpriteName;
        }

        else {
            iconSpr.spriteName = bronzeSpriteName;
        }

        rankLbl.text = _data.rank.ToString();

        playerNamelbl.text = _data.playerName.ToString();

        scroeLbl.text = _data.highestScore.ToString();

        coutrySpr.spriteName = _data.coutryCode + "@2x";
    }

}
