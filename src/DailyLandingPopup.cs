/*
 * Popup listing daily landing entries, each initialised with its 1-based index and refreshed on
 * every Show. The receive button asks GameDataInfo for the payout, with Refresh as the callback.
 */
using UnityEngine;

public class DailyLandingPopup : UIBaseScreen {
	[SerializeField]
	private DailyLandingHelp[] helps;

	public override void Init ()
	{
		base.Init ();
		for (int i = 0; i < helps.Length; i++) 
		{
			helps[i].Init(i+1);
		}
	}

	public override void Show ()
	{
		base.Show ();
		Refresh();
	}

	public override void Hide ()
	{
		base.Hide ();
	}

	private void Refresh()
	{
		for (int i = 0; i < helps.Length; i++) 
		{
			helps[i].Refresh();
		}
	}

	public void OnReceiceClick()
	{
		GameDataInfo.Instance.ReceiveDailyLandingPayout(Refresh);
	}
}
