/*
 * Switches a chest button among its countdown, ready, ready-with-free and normal looks based on
 * GameDataInfo's timers. Show runs again each time OnOpenChestEvent fires while the button is
 * enabled. While the Sliver wait is running, LateUpdate updates the label every frame and calls
 * Show once the wait reaches zero.
 */
using UnityEngine;

public class ChestButtonInFrontUI : MonoBehaviour {

	public GameObject normal;
	public GameObject counting;
	public GameObject opened;
	public GameObject free;
	public UILabel coutingLbl;

	private System.TimeSpan ts;
	private bool isCounting;

	void OnEnable()
	{
		GameDataInfo.Instance.OnOpenChestEvent += Show;
	}
	
	void OnDisable()
	{
		GameDataInfo.Instance.OnOpenChestEvent -= Show;
	}

	public void Show ()
	{
		var sliverWaitingTime = GameDataInfo.Instance.SliverWaitingTime;

		if(sliverWaitingTime.Ticks > 0)
		{
			isCounting = true;
			counting.SetActive(true);
			normal.SetActive(false);
			opened.SetActive(false);
		}
		else if(GameDataInfo.Instance.CanSliverOpenNow())
		{
			counting.SetActive(false);
			normal.SetActive(false);
			opened.SetActive(true);
			free.SetActive(false);
		}
		else if(( GameDataInfo.Instance.CanOpenCopperChestWithFreeView() && GameDataInfo.Instance.CoppeFreeViewWaitingTime.Ticks <= 0)
			|| (!GameDataInfo.Instance.CanOpenCopperChestWithFreeView() && GameDataInfo.Instance.CopperWaitingTime.Ticks <= 0))
		{
			counting.SetActive(false);
			normal.SetActive(false);
			opened.SetActive(true);
			free.SetActive(true);
		}
		else
		{
			counting.SetActive(false);
			normal.SetActive(true);
			opened.SetActive(false);
		}
	}

	void LateUpdate () {
		ts = GameDataInfo.Instance.SliverWaitingTime;
		if(isCounting)
		{
			if (ts.Ticks > 0)
			{
				// Uses only the hours, minutes and seconds parts, so 1:05:09 shows as 01:05:09.
				coutingLbl.text = string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
			}
			else
			{
				Show();
				isCounting = false;
			}
		}
	}
}
