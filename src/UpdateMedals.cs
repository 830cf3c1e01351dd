/*
 * Awards a medal from the player's rank in the previously stored week. When the stored week
 * differs from DateManager.RankWeekString, UpdateUserInfo resets the weekly score and pulls the
 * player's own entry for the stored week. The listener parses the JSON reply. If hasOldUseInfo is
 * set, it turns the "r" rank into a medal, stamps the current week and uploads the data. Otherwise
 * it loads the saved data from the "i" field and calls UpdateUserInfo again.
 */
using UnityEngine;
using System.Collections;
using Parse;
using System.Collections.Generic;
using System;

public class UpdateMedals
{
    
    // We stop update user's medals when get a result
    public static bool hasOldUseInfo= true;
    
    public static void UpdateUserInfo()
    {
        // True only when the current week differs from a fixed string and a previous call has
        // already written the PlayerPrefs key, so the first call ever yields false.
        hasOldUseInfo = !string.Equals("201745",DateManager.RankWeekString)&&PlayerPrefs.HasKey("FirstUpdateUserInfo");
		PlayerPrefs.SetInt("FirstUpdateUserInfo",0);
	    if(!string.Equals(DateManager.RankWeekString,GameDataInfo.Instance.TopRunData.WeekString))
	    {
	    	GameDataInfo.Instance.ResetWeeklyHighestScore(0);
	    	// The pull uses the stored week, before the listener replaces it with the current one.
	    	TopRunManager.Instance.PullList("Highscore",0,1,string.Empty,GameDataInfo.Instance.TopRunData.WeekString
	    		,string.Empty, UpdateUserInfoListener);
	    }
    }

    private static void UpdateUserInfoListener(string s)
    {
		if(string.IsNullOrEmpty(s))
		{
			return;
		}
		// Replies that carry a "status" field are dropped without changing any data.
		if(s.Contains("\"status\""))
		{
			return;
		}
        var list = MiniJSONs.Json.Deserialize(s) as IList<object>;
        if (list == null||list.Count<1)
        {
            return;
        }
        
        var tempDict = list[0] as System.Collections.Generic.IDictionary<string, object>;
        if (tempDict == null || tempDict.Count < 1)
        {
            return;
        }

        // first update
        if(tempDict.ContainsKey("r")&&hasOldUseInfo)
        {
        	// The rank arrives as a boxed long, so it is unboxed to long before being narrowed to
        	// int.
        	int rank = (int)(long)tempDict["r"];
        	if(rank>0)
        	{
	            // Ranks 1–3 give gold, 4–10 silver and 11–20 bronze; for example, rank 7 adds one
	            // silver. A rank above 20 gives no medal, but the week is still stamped.
	            if (rank > 0 && rank <= 3)
	            {
					GameDataInfo.Instance.TopRunData.hasGoldMedal += 1;
	            }
	            else if (rank > 3 && rank <= 10)
	            {
	                GameDataInfo.Instance.TopRunData.hasSliverMedal += 1;
	            }
	            else if (rank > 10 && rank <= 20)
	            {
	                GameDataInfo.Instance.TopRunData.hasBronzeMedal += 1;
	            }
        	}
            GameDataInfo.Instance.TopRunData.WeekString = DateManager.RankWeekString;
            GameDataInfo.Instance.TopRunDataHasChanged();
            TopRunManager.Instance.UpdateUserInfo(GameDataInfo.Instance.TopRunData.ToUserInfo(),null);

            hasOldUseInfo = false;
            return;
        }
	    if(tempDict.ContainsKey("i")&&!hasOldUseInfo)
	    {
			var info = MiniJSONs.Json.Deserialize((string)tempDict["i"]) as System.Collections.Generic.IDictionary<string, object>;
	        if (info == null || info.Count < 1)
	        {
	            return;
	        }
	        GameDataInfo.Instance.TopRunData.PopulateFromJson(info);
	        // Running this again after loading recomputes the flag and pulls once more if the
	        // loaded week is still not the current one.
	        UpdateUserInfo();
	        GameDataInfo.Instance.TopRunDataHasChanged();
	    }
        
    }

    public static bool HasUpdateMedals()
    {
        // True once the stored week matches the current rank week, meaning this week's medal check
        // is done.
        return string.Equals(DateManager.RankWeekString,GameDataInfo.Instance.TopRunData.WeekString);
    }
}
