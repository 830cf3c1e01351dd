using System;
using System.Text;

[System.Serializable]
public class PlayerInfo {
    // 玩家名字
    public string playerName;
    // 第几名
    public int rank;
    // 玩家最好的分数
    public int highestScore;
    // 国家码
    public string coutryCode;

    public PlayerInfo(){
    }

    /// <summary>
    /// Fields are joined by commas in this order, and PopulateFromString reads them back by
    /// position.
    /// </summary>
    public override string ToString(){
        StringBuilder sb = new StringBuilder(); 
        sb.Append(playerName).Append (",");
        sb.Append(rank).Append (",");
        sb.Append(highestScore).Append (",");
        sb.Append(coutryCode);
        return sb.ToString();
    }

    public void PopulateFromString(string json){
        string[] array = json.Split( new char[] {','});
        // With fewer than four parts the object is left unchanged; a non-numeric rank or score
        // makes int.Parse throw.
        if (array.Length > 3) {
            playerName = array [0];
            rank = int.Parse(array [1]);
            highestScore = int.Parse(array [2]);
            coutryCode = array [3];
        }
    }
}
