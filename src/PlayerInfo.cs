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
    /// Fields are joined by commas in this order. The name may hold commas, so PopulateFromString
    /// reads the other three back from the end.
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
            playerName = string.Join(",", array, 0, array.Length - 3);
            rank = int.Parse(array [array.Length - 3]);
            highestScore = int.Parse(array [array.Length - 2]);
            coutryCode = array [array.Length - 1];
        }
    }
}
