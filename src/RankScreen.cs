/*
 * Drives the leaderboard screen. Show switches to the high-score panel. When online and the last
 * successful pull is missing or older than 120 seconds, it opens a loading popup and registers
 * PullListListener with DateManager. PullListListener parses the response into PlayerInfo rows,
 * stores them on GameDataInfo, refreshes both panels and reports the outcome as a slide-in
 * message. The fields result, pullListTime and cancleShow are shared by Show, the listener and
 * CloseLoadingPopup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSONs;


/// <summary>
/// Rank screen. responsible for init two rank UI by toggle, get data from server
/// </summary>
public class RankScreen : UIBaseScreen
{
	public enum PullListResult
	{
		NetError,
		NoData,
		DataError,
		ServerError,// status != 0 server error data.msg
		Success,
		None
	}
	public enum RankPopupType
	{
		HighScore,
		Medal,
		None,
	}
	private RankPopupType type = RankPopupType.HighScore;
	
	public TopRunScrollView highScore;
	public MyMedalView medal;
	public UIToggle toggleScore;

	Transform rankLoading;
	PullListResult result = PullListResult.None;
	/// <summary>
	/// RealTimeTracker time at which the last pull was started; together with result it decides
	/// whether Show fetches again.
	/// </summary>
	float pullListTime = 0;
	public override void Show ()
	{
		base.Show ();
		ChangeState(RankPopupType.HighScore);
		
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			UIScreenController.Instance.PushPopup("NoNetworkPopup");
			// Recording NetError makes the next connected Show fetch again.
			result = PullListResult.NetError;
            SliderIn(UISliderInController.SlideInType.TopRunTip, "Net Error");
			return;
		}

		// Fetches again unless the last pull succeeded within 120 seconds, e.g. a pull started at
		// time 100 is reused until 220.
		if(result != PullListResult.Success || pullListTime+120.0f < RealTimeTracker.time)
		{
			result = PullListResult.None;
			pullListTime = RealTimeTracker.time;
			// Safety timeout: after 25 seconds without a response, CloseLoadingPopup removes the
			// popup unless the pull has succeeded.
			Invoke("CloseLoadingPopup", 25.0f);
			UIScreenController.Instance.PushPopup("RankLoadingPopup");			
			DateManager.AddServerTimeCallBack("PullList",PullListListener);
			DateManager.SetRankWeekString(0, true);
		}
	}

	
	public override void Hide ()
	{
		base.Hide ();
        ChangeState(RankPopupType.None);
	}
	
	/// <summary>
	/// Handles three response shapes: empty (network failure), an object containing "status" (a
	/// server message), or a JSON array of rows whose first row is the player.
	/// </summary>
	public void PullListListener(string data)
	{
		bool reflash = true;
		// Closes the popup only while the timeout is still pending, so it is not closed a second
		// time after CloseLoadingPopup has run.
		if(IsInvoking("CloseLoadingPopup")){
			CancelInvoke("CloseLoadingPopup");
			UIScreenController.Instance.ClosePopup();
		}
        
		if(string.IsNullOrEmpty(data))
		{
			result = PullListResult.NetError;
            SliderIn(UISliderInController.SlideInType.TopRunTip, "Net Error");
			reflash = false;
		}
		else if(data.Contains("\"status\""))
		{
			// server send a code
			IDictionary<string,object> json = Json.Deserialize(data) as IDictionary<string, object>;
			if(json == null || json.Count < 1)
			{
				SliderIn(UISliderInController.SlideInType.TopRunTip, "Data Error.");
			}
			else
			{
				// 1 code, means no data after your rank
				// other code, server internal error, should msg in data
				if(json.ContainsKey("status"))
				{
					// The cast assumes the parser returns JSON integers as long. Status 1 means no
					// rows and any other value means a server error; msg is shown in both cases.
					if((int)((long)json["status"]) == 1)
					{
						result = PullListResult.NoData;
					}
					else
					{
						result = PullListResult.ServerError;
					}
                    SliderIn(UISliderInController.SlideInType.TopRunTip, (string)json["msg"]);
				}
			}
			reflash = false;

		}
		else
		{

			IList<object> leaderBoards = Json.Deserialize(data) as IList<object>;

			if(leaderBoards == null || leaderBoards.Count < 1)
			{
				result = PullListResult.DataError;
				SliderIn(UISliderInController.SlideInType.TopRunTip, "Data Error.");
				reflash = false;
			}
			else
			{
				List<PlayerInfo> runList = new List<PlayerInfo>();
				for(int i = 0; i < leaderBoards.Count; i++)
				{
					// Rows that are not non-empty objects are skipped.
					IDictionary<string,object> ldrBrd = leaderBoards[i] as IDictionary<string, object>;
					if(ldrBrd == null || ldrBrd.Count < 1)
					{
						continue;
					}
					PlayerInfo run = new PlayerInfo();
					if(ldrBrd.ContainsKey("r"))
					{
						run.rank = (int)((long)ldrBrd["r"]);
					}
					if(ldrBrd.ContainsKey("s"))
					{
						run.highestScore = (int)((long)ldrBrd["s"]);
					}
					if(ldrBrd.ContainsKey("i"))
					{
						// The "i" field holds a nested JSON string; a row whose info fails to
						// parse or is empty is dropped entirely.
						IDictionary<string,object> info = Json.Deserialize((string)ldrBrd["i"]) as IDictionary<string, object>;
						if(info == null || info.Count < 1)
						{
							continue;
						}					
						if(info.ContainsKey("nick"))
						{
							run.playerName = (string)info["nick"];
						}					
						if(info.ContainsKey("c"))
						{
							run.coutryCode = (string)info["c"];
						}
						
						if(i == 0)// is self
						{
							// Saves the player's own profile fields and raises the stored weekly
							// best when the server reports a higher score.
							GameDataInfo.Instance.TopRunData.PopulateFromJson(info);
							// update the gameinfo weeklyHighestScore
							if(run.highestScore > GameDataInfo.Instance.weeklyHighestScore)
							{
								GameDataInfo.Instance.ResetWeeklyHighestScore(run.highestScore);
							}
						}
					}
					runList.Add(run);
				}			
				GameDataInfo.Instance.PendingTopRun = new TopRunListAdapter(runList);
			
				GameDataInfo.Instance.SaveIfDirty();
				result = PullListResult.Success;
				
				SliderIn(UISliderInController.SlideInType.TopRunTip, "Get Successed.");
                // After SetCancelShow, the new rows are stored and saved but the panels are not
                // redrawn.
                if (cancleShow)
                {
                    cancleShow = false;
                    return;
                }

			}
			
		}

		// Error paths also reach this point, so the table and medals are redrawn from the data
		// already stored.
		cancleShow = false;
		highScore.FillTable();
		
		medal.UpdateUI(GameDataInfo.Instance.TopRunData.hasGoldMedal, GameDataInfo.Instance.TopRunData.hasSliverMedal, GameDataInfo.Instance.TopRunData.hasBronzeMedal);
	}
	
	/// <summary>
	/// Every message goes through here so that SetCancelShow can silence them until the next
	/// response is handled.
	/// </summary>
	private void SliderIn(UISliderInController.SlideInType type, string message){
        if (cancleShow)
        {
            return;
        }
		UISliderInController.SlideIn sIn = new UISliderInController.SlideIn(type, message);
		UISliderInController.Instance.QueueSlideIn(sIn);
	}

    bool cancleShow = false;
    public void SetCancelShow()
    {
        cancleShow = true;
    }

	public RankPopupType Type
	{
		get{return type;}
	}
	
	/// <summary>
	/// None hides both panels; the toggle is on only for HighScore.
	/// </summary>
	public void ChangeState(RankPopupType type)
	{
		this.type = type;
		switch(type){
		case RankPopupType.HighScore:
			NGUITools.SetActive(highScore.gameObject,true);
			NGUITools.SetActive(medal.gameObject,false);
			toggleScore.value = true;
			break;
		case RankPopupType.Medal:
			NGUITools.SetActive(highScore.gameObject,false);
			NGUITools.SetActive(medal.gameObject,true);
			toggleScore.value = false;
			break;
		default:
			NGUITools.SetActive(highScore.gameObject,false);
			NGUITools.SetActive(medal.gameObject,false);
			toggleScore.value = false;
			break;
		}
	}
	
	/// <summary>
	/// Called by the toggle group; UIToggle.current is the toggle that just changed.
	/// </summary>
	public void ToggleGroupChange()
	{
		if( UIToggle.current.value){
			ChangeState(RankPopupType.HighScore);
		}else{
			ChangeState(RankPopupType.Medal);
		}
	}

	/// <summary>
	/// On success the popup is left alone because PullListListener has already closed it.
	/// </summary>
	void CloseLoadingPopup(){
		if(result != PullListResult.Success){
			UIScreenController.Instance.ClosePopup();
		}
	}
}
