/*
 * Drives a copper chest widget through four display states: free-view ready, free-view countdown,
 * open countdown and open now. Show and the countdown's end event pick the state, and each state
 * toggles the two buttons, the countdown and the background rotation tween. Opening the chest,
 * either by button or after a finished rewarded ad, updates the game data, re-picks the state and
 * pushes the chest popup.
 */
using UnityEngine;
using System;
using static RiseSdk;

public class CopperChestHelp : MonoBehaviour {
	[SerializeField]
	protected CountDownTime countDown;
	[SerializeField]
	protected  UISprite bgSpr;
	[SerializeField]
	protected TweenRotation tr;
	[SerializeField]
	private GameObject viewBtn;
	[SerializeField]
	private GameObject openBtn;

	/// <summary>
	/// None is only the starting value, so the first ChangeState call always applies.
	/// </summary>
	private enum State {
		View, ViewCountDown, CountDown, OpenNow,
		None
	}

	private State state;

	void Awake() {
		state = State.None;
	}

	void OnEnable() {
		countDown.onRefreshWhenTimeEnd += OnRefreshWhenTimeEndDelegate;
		// Removing before adding keeps at most one OnFreeView handler from this instance on the
		// static event.
		RiseSdkListener.OnRewardAdEvent -= OnFreeView;
		RiseSdkListener.OnRewardAdEvent += OnFreeView;
	}

	void OnDisable () {
		countDown.onRefreshWhenTimeEnd -= OnRefreshWhenTimeEndDelegate;
		RiseSdkListener.OnRewardAdEvent -= OnFreeView;
	}

	void OnRefreshWhenTimeEndDelegate ()
	{
		// Only the two countdown states react; an end event in View or OpenNow changes nothing.
		if(state == State.ViewCountDown){
			ChangeState (State.View);
		}else if(state == State.CountDown){
			ChangeState (State.OpenNow);
		}
	}

	public void Show () {
		RefreshState ();
	}

	// Refresh State
	void RefreshState ()
	{
		// Free-view availability is checked first, and its waiting time only chooses between the
		// view states. For example, free view available with zero ticks left gives View.
		bool canFreeView = GameDataInfo.Instance.CanOpenCopperChestWithFreeView();
		if(canFreeView){
			TimeSpan freeViewWaitingTime = GameDataInfo.Instance.CoppeFreeViewWaitingTime;

			if(freeViewWaitingTime.Ticks > 0){
				ChangeState(State.ViewCountDown);
			}else {
				ChangeState(State.View);
			}
		}else{
			if (GameDataInfo.Instance.CopperWaitingTime.Ticks > 0)
			{
				ChangeState(State.CountDown);
			}
			else {
				ChangeState(State.OpenNow);
			}
		}

	}

	void ChangeState (State state) {
		// Repeated calls with the current state return early, so a running countdown is not
		// restarted.
		if(this.state == state) return;
		this.state = state;

		switch(state) {
		case State.View:
			openBtn.SetActive (false);
			viewBtn.SetActive (true);
			countDown.gameObject.SetActive (false);
			tr.enabled = true;
			tr.PlayForward ();
			break;
		case State.ViewCountDown:
			openBtn.SetActive (false);
			viewBtn.SetActive (false);
			countDown.gameObject.SetActive (true);
			tr.Stop ();
			tr.enabled = false;
			// Stopping the tween can leave the sprite mid-turn, so its rotation is reset.
			bgSpr.transform.localRotation = UnityEngine.Quaternion.identity;
			countDown.EndCount ();
			countDown.StartCount( 2);
			break;
		case State.CountDown:
			openBtn.SetActive (false);
			viewBtn.SetActive (false);
			countDown.gameObject.SetActive (true);
			countDown.EndCount ();
			countDown.StartCount( 0);
			tr.Stop ();
			tr.enabled = false;
			bgSpr.transform.localRotation = UnityEngine.Quaternion.identity;
			break;
		case State.OpenNow:
			openBtn.SetActive (true);
			viewBtn.SetActive (false); 
			countDown.gameObject.SetActive (false);
			tr.enabled = true;
			tr.PlayForward ();
			break;
		}
	}

	private void Open () {
		GameDataInfo.Instance.OpenCopperChest ();
		// State is re-picked after OpenCopperChest so the widget matches the updated data.
		RefreshState ();
		ChestScreenManager.chestTypeOfOpened = Chest.Type.Copper;
		UIScreenController.Instance.PushPopup("ChestPopup");
	}

	public void OnOpenButtonClick() {
		Open ();
	}

	public void OnFreeViewClick() {
		using (AndroidJavaClass javaClass = new AndroidJavaClass("com.adventure.accatrun.CatNewRun")) {
			javaClass.CallStatic("onShowVideo");
		}
	}

	void OnFreeView (AdEventType type, int id, string tag){
		// Other ad events and ids are ignored.
		if (type == AdEventType.RewardAdShowFinished && id == 4) {
			Open ();
		}
	}
}
