/*
 * Fills a popup's title and description from InAppManager's popup data on each Show, and wires the
 * buy button to fit the context. When the top screen is IngameUI and the purchase came from
 * in-game, the screen-change component is removed and buy calls into an Android class and adds a
 * key. Otherwise buy just closes the popup and switches to the screen the data names.
 */
using System;
using UnityEngine;

public class NotEnoughPopup : UIBaseScreen
{
    [SerializeField] private UILabel popupTitle;
    [SerializeField] private UILabel popupDescription;
    [SerializeField] private GameObject buy;

    PopupData _popupData;

    /// <summary>
    /// Clears the data so the next Show reads fresh popup data from InAppManager, and lets a
    /// SaveMe offer waiting on this popup go on.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        _popupData = null;
        SaveMeManager.IS_PURCHASE_RUNNING_INGAME = false;
    }

    public void OnBuyClicked(GameObject go)
    {
        // Without a network the key is not granted; a NoNetworkPopup is pushed on top instead.
        if (UIScreenController.Instance.CheckNetwork ()) {
            AndroidJavaClass javaClass = new AndroidJavaClass("com.adventure.accatrun.CatNewRun");
            javaClass.CallStatic("onShowVideo");
            // The key count rises by one as soon as the static call returns.
            GameDataInfo.Instance.amountOfKeys += 1;
            if (UIScreenController.isInstanced) {
                UIScreenController.Instance.ClosePopup (null);
            }
            
        } else {
            UIScreenController.Instance.PushPopup("NoNetworkPopup");
        }
    }

    public void OnCancelClicked()
    {
        // Cancel also tells SaveMeManager to skip the revive before the popup closes.
        SaveMeManager.SkipReviveIfPurchaseFailed();
        if (UIScreenController.isInstanced)
        {
            UIScreenController.Instance.ClosePopup(null);
        }
    }

    public void OnOkClicked(GameObject go) {
        if (UIScreenController.isInstanced) {
            UIScreenController.Instance.ClosePopup(null);
        }
    }

    public override void Show()
    {
        base.Show();
        _popupData = InAppManager.instance.GetPopupData();
        if (_popupData != null)
        {
            popupTitle.text = _popupData.popupTitle;
            popupDescription.text = _popupData.popupDescription;
        }

        if (UIScreenController.Instance.GetTopScreenName().Equals("IngameUI") && SaveMeManager.IS_PURCHASE_MADE_FROM_INGAME)
        {
            UIButtonChangeScreen uiBtn = GetComponentInChildren<UIButtonChangeScreen>();
            // Removing the component in the same call stops the click from also switching screens,
            // so the click only runs OnBuyClicked.
            DestroyImmediate(uiBtn);
            // Assigning onClick replaces any earlier handler, so repeated Shows never stack
            // handlers.
            UIEventListener.Get(buy).onClick = OnBuyClicked;
        }
        else
        {
            UIEventListener.Get(buy).onClick = OnOkClicked;
            UIButtonChangeScreen uiBtn = GetComponentInChildren<UIButtonChangeScreen>();
            if (uiBtn == null)
            {
                // The component is re-added here when an earlier in-game Show destroyed it.
                uiBtn = buy.AddComponent<UIButtonChangeScreen>();
            }
            uiBtn.screenChangeType = UIButtonChangeScreen.ScreenChangeType.SwitchScreen;
            // With no popup data there is no screen to open, so the button stays on the top screen.
            uiBtn.ScreenNameToOpen = _popupData != null ? _popupData.gotoScreenName : UIScreenController.Instance.GetTopScreenName();
            uiBtn.trigger = UIBasicButton.Trigger.OnClick;
        }
    }
}
