/*
 * Drives the silver chest panel, linking a CountDownTime, an open button, a chest list and the
 * chest sprite. Awake initialises the button and list. Start subscribes to the countdown's update
 * and end events, which are forwarded to the button, and to GameDataInfo's powerup change event,
 * which refreshes the sprite and list; OnDestroy removes all three. Show starts the countdown with
 * id 1 when the button reports OpenImmediately. StartOpen and ClearOtherShow run AnimateScale on
 * the button, and StartOpen then starts the countdown.
 */
using UnityEngine;
using System.Collections;
using System;

public class SliverChestContainerHelp : MonoBehaviour
{
    [SerializeField]
    private CountDownTime countDown;

    [SerializeField]
    private TweenRotation tr;

    [SerializeField]
    private UISprite currentChestSpr;

    /// <summary>
    /// Starts false, so SpecialShow does nothing until NormalShow has run once.
    /// </summary>
    private bool isNormal;

    [SerializeField]
    private ChestOpenButton openbutton;

    [SerializeField]
    private ChestList chestList;

    void Awake()
    {
        openbutton.Init(this);
        chestList.Init();
    }

    private void Start()
    {
        countDown.onRefreshWhenTimeEnd += OnRefreshWhenTimeEndDelegate;
        countDown.onRefreshWhenTimeUpdate += OnRefreshWhenTimeUpdateDelegate;

        GameDataInfo.Instance.onPowerupAmountChanged += RefreshChestContainer;
    }

    private void OnDestroy()
    {
        countDown.onRefreshWhenTimeEnd -= OnRefreshWhenTimeEndDelegate;
        countDown.onRefreshWhenTimeUpdate -= OnRefreshWhenTimeUpdateDelegate;

        GameDataInfo.Instance.onPowerupAmountChanged -= RefreshChestContainer;
    }

    public void NormalShow()
    {

        if (isNormal)
            return;

        tr.Stop();
        tr.enabled = false;

        // Resetting the rotation after stopping the tween keeps the sprite from holding the angle
        // the tween left.
        currentChestSpr.transform.localRotation = Quaternion.identity;

        isNormal = true;
    }

    public void SpecialShow()
    {
        if (!isNormal)
            return;

        tr.enabled = true;
        tr.PlayForward();

        isNormal = false;
    }

    public void ClearOtherShow()
    {
        // EndCount does nothing when no count is running. The scale animation is started here
        // without waiting for it.
        countDown.EndCount();

        StartCoroutine(AnimateScale(0, 1, 0.5f));
    }

    private void OnRefreshWhenTimeEndDelegate()
    {

        openbutton.OnRefreshWhenTimeEnd();
    }

    private void OnRefreshWhenTimeUpdateDelegate(System.TimeSpan ts)
    {
        openbutton.OnRefreshWhenTimeUpdate(ts);
    }

    public void Show()
    {
        var state = openbutton.Show();
        if (state == ChestOpenButton.State.OpenImmediately)
        {
            // Id 1 makes CountDownTime read SliverWaitingTime.
            countDown.StartCount(1);
        }

        RefreshChestContainer();
    }

    public void Open()
    {
        ChestScreenManager.chestTypeOfOpened = Chest.Type.Sliver;
        UIScreenController.Instance.PushPopup("ChestPopup");
    }

    public IEnumerator StartOpen()
    {
        // Unity runs the yielded IEnumerator as a nested coroutine, so the countdown starts only
        // once the scale animation ends.
        yield return AnimateScale(0, 1, 0.5f);
        countDown.StartCount(1);
    }

    private void RefreshChestContainer()
    {
        if (chestList == null)
        {
            currentChestSpr.spriteName = "Talking_icon_bxhui";
        }
        else
        {
            // Upgrade level 0 gets the first sprite and any other level the second. The list
            // refreshes only in this branch.
            int level = GameDataInfo.Instance.GetUpgradeAmount(PropType.sliverChest);
            if (level == 0)
            {
                currentChestSpr.spriteName = "Talking_icon_bxhui";
            }
            else
            {
                currentChestSpr.spriteName = "Talking_icon_jjbx";
            }
            chestList.Refresh();
        }
    }

    public IEnumerator AnimateScale(float from, float to, float duartion)
    {
        openbutton.transform.localScale = new Vector3(1, from, 1);

        float factor = 0;

        // Example: at 0.5 s and 60 fps, factor grows by about 0.033 per frame, giving about 30
        // frames. Lerp clamps any overshoot, and the line after the loop sets exactly to.
        while (factor < 1f)
        {
            factor += Time.deltaTime / duartion;

            openbutton.transform.localScale = new Vector3(1, Mathf.Lerp(from, to, factor), 1);

            yield return null;
        }

        openbutton.transform.localScale = new Vector3(1, to, 1);

    }
}
