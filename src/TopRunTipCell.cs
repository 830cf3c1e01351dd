/*
 * Rank cell that shows a medal title rather than a number: SetData stores the PlayerInfo, and
 * UpdateUI turns ranks -1, -2 and -3 into GOLD, SILVER and BRONZE.
 */
using UnityEngine;

public class TopRunTipCell : RankCell
{
	[SerializeField] UILabel title;

	private PlayerInfo run;
    public override void SetData(PlayerInfo run)
    {
        this.run = run;
        UpdateUI();
    }

    public override void UpdateUI()
    {
        // Any other rank value leaves the title empty.
        string tempString = string.Empty;
        switch (run.rank)
        {
            case -1:
                tempString = "GOLD";
                break;
            case -2:
                tempString = "SILVER";
                break;
            case -3:
                tempString = "BRONZE";
                break;
        }

        title.text = tempString;
		
    }


}
