using UnityEngine;

/// <summary>
/// A revive button of the SaveMe popup: pays keys, or plays a reward video when watchVideo is set.
/// With too few keys, the not-enough popup offers a key for a video; the offer waits until it closes.
/// </summary>
public class SaveMeButton : MonoBehaviour
{
	[SerializeField]
	private bool watchVideo;

	public void OnClick()
	{
		if (!watchVideo && SaveMeManager.TryPayKeys())
		{
			SaveMeManager.Revive();
			return;
		}
		if (!UIScreenController.Instance.CheckNetwork())
		{
			UIScreenController.Instance.PushPopup("NoNetworkPopup");
			return;
		}
		SaveMeManager.IS_PURCHASE_RUNNING_INGAME = true;
		if (watchVideo)
		{
			RiseSdk.Instance.ShowRewardAd(2);
		}
		else
		{
			SaveMeManager.IS_PURCHASE_MADE_FROM_INGAME = true;
			PurchaseHandler.Instance.PurchaseKeysIfNeeded(SaveMeManager.KeyPrice);
		}
	}

	/// <summary>
	/// The reward video (reward id 2) was watched to the end.
	/// </summary>
	public static void ReviveGameSuc()
	{
		SaveMeManager.Revive();
	}
}
