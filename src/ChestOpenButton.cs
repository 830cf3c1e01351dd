/*
 * Drives the single action button for the silver chest container. ResetButtonStateAccording
 * chooses Buy, OpenImmediately, OpenNow or Open from values in GameDataInfo. SetState shows the
 * matching child object, and the UpdateFor methods refresh labels and the helper's display. Init
 * must supply the SliverChestContainerHelp before Show or any click, because most paths call it.
 * An outside timer calls the OnRefreshWhen methods to keep the skip price current and to switch
 * states when the wait ends.
 */
using System;
using UnityEngine;
public class ChestOpenButton : MonoBehaviour {
    public enum State
    {
        Buy = 0,
        Open,
        OpenImmediately,
        OpenNow,
        None
    }

    [SerializeField]
    private BoxCollider boxCollider;
    [SerializeField]
    private GameObject openNowGo;
    [SerializeField]
    private GameObject buyGo;
    [SerializeField]
    private GameObject openImmedediatelyGo;
    [SerializeField]
    private GameObject openGo;
    [SerializeField]
    private UILabel openPriceLbl;
    [SerializeField]
    private UILabel buyPriceLbl;
    bool _inited;
    /// <summary>
    /// The key cost to skip the wait, as last calculated. OnClick charges this value, so it is only
    /// as fresh as the latest time update.
    /// </summary>
    int price;
    SliverChestContainerHelp help;
    /// <summary>
    /// Blocks repeat purchase requests until one of the purchase callbacks clears it.
    /// </summary>
    bool purchasing;
    private State state = State.None;
	public void OnClick()
    {
        switch (state)
        {
            case State.Buy:
                if (!purchasing)
                {
                    purchasing = true;
                    PurchaseHandler.Instance.PurchaseUpgrade(PropType.sliverChest, PurchaseFailure, PurchaseSuccessful);
                }
                break;
            case State.Open:
                Open();
                break;
            case State.OpenImmediately:
                // When keys fall short, no chest is opened; the key purchase flow is started for
                // the shown price.
                if (GameDataInfo.Instance.amountOfKeys < price)
                {
                    PurchaseHandler.Instance.PurchaseKeysIfNeeded(price);
                }
                else
                {
                    GameDataInfo.Instance.amountOfKeys -= price;
                    GameDataInfo.Instance.OpenSliverChestImmediately();
                    OpenNow();
                }
                break;
            case State.OpenNow:
                OpenNow();
                GameDataInfo.Instance.OpenSliverChest();
                break;

        }
    }

    void PurchaseFailure()
    {
        purchasing = false;
    }
    void PurchaseSuccessful()
    {
        purchasing = false;
        Open();
    }

    void Open()
    {
        GameDataInfo.Instance.StartOpenSliverChest();
        ResetButtonStateAccording();
    }

    void OpenNow()
    {
        GameDataInfo.Instance.CanOpenNow = false;
        help.Open();
        GameDataInfo.Instance.UseUpgrade(PropType.sliverChest);
        GameDataInfo.Instance.amountOfSliverChestsOpened += 1;
        ResetButtonStateAccording();
    }
    public void OnRefreshWhenTimeEnd()
    {
        GameDataInfo.Instance.CanOpenNow = true;
        ResetButtonStateAccording();
    }
    public void OnRefreshWhenTimeUpdate(TimeSpan ts)
    {
        if (state == State.OpenImmediately)
        {
            price = Chest._chestData[(int)Chest.Type.Sliver].CalcPriceForOpenInmmediately(ts);
            openPriceLbl.text = price.ToString();
        }
    }

	public void Init(SliverChestContainerHelp help)
    {
        _inited = true;
        state = State.None;
        this.help = help;

    }
	public State Show()
    {
        ResetButtonStateAccording();
        return state;
    }
    public void SetState(State state)
    {
        if (state == this.state)
            return;

        this.state = state;

        switch (state)
        {
            case State.Buy:
                {
                    openGo.SetActive(false);
                    openImmedediatelyGo.SetActive(false);
                   
                    buyGo.SetActive(true);
                    openNowGo.SetActive(false);

                }
                break;
            case State.OpenImmediately:
                {
                    openGo.SetActive(false);
                    openImmedediatelyGo.SetActive(true);
                    buyGo.SetActive(false);
                    openNowGo.SetActive(false);
                    GameDataInfo.Instance.CanOpenNow = true;
                }
                break;
            case State.Open:
                {
                    
                    openGo.SetActive(true);
                    openImmedediatelyGo.SetActive(false);
                    buyGo.SetActive(false);
                    openNowGo.SetActive(false);
                }
                break;
            case State.OpenNow:
                {
                    openGo.SetActive(false);
                    openImmedediatelyGo.SetActive(false);
                    buyGo.SetActive(false);
                    openNowGo.SetActive(true);
                }
                break;
            default:
                {
                    openGo.SetActive(false);
                    openImmedediatelyGo.SetActive(false);
                    buyGo.SetActive(false);
                    openNowGo.SetActive(false);
                }
                break;

        }

        // Collapses the vertical scale to zero. This happens only when the state actually changes,
        // because a repeated state returns early.
        transform.localScale = new Vector3(1, 0, 1);

    }

    public void ResetButtonStateAccording()
    {

        bool isSliverContaionerAvailable = GameDataInfo.Instance.GetUpgradeAmount(PropType.sliverChest) > 0;
        // Negative ticks mean the waiting time has run out. Zero or more means the chest is still
        // waiting.
        bool isSliverWiatingTimeEnd = GameDataInfo.Instance.SliverWaitingTime.Ticks < 0;
        // Order of priority: no container leads to Buy, a wait still running leads to
        // OpenImmediately, CanOpenNow leads to OpenNow, and otherwise the state is Open.
        if (isSliverContaionerAvailable == false)
        {
            SetState(State.Buy);
            UpdateForBuyState();
        }else if(isSliverWiatingTimeEnd == false)
        {
            // Entering OpenImmediately sets CanOpenNow to true inside SetState. When the wait
            // ends, the next reset therefore goes to OpenNow.
            SetState(State.OpenImmediately);
            UpdateForOpenImmediatelyState();
        }else if(GameDataInfo.Instance.CanOpenNow)
        {
            SetState(State.OpenNow);
            UpdateForOpenNowState();
        }else
        {
            SetState(State.Open);
            UpdateForOpenState();
            
        }

    }

    void UpdateForBuyState()
    {
        // Shows the price of the first upgrade tier, index 0, as the buy price.
        buyPriceLbl.text = Upgrades.upgrades[PropType.sliverChest].getPrice(0).ToString();
        help.NormalShow();
        help.ClearOtherShow();
    }
    void UpdateForOpenImmediatelyState()
    {

        TimeSpan ts = GameDataInfo.Instance.SliverWaitingTime;
        // Needs Chest._chestData to be loaded with the Sliver entry at index 1.
        price = Chest._chestData[(int)Chest.Type.Sliver].CalcPriceForOpenInmmediately(ts);
        openPriceLbl.text = price.ToString();
        // Starts a new StartOpen coroutine on every call, including when the state was already
        // OpenImmediately.
        StartCoroutine(help.StartOpen());
    }
    void UpdateForOpenNowState()
    {
        help.SpecialShow();
        help.ClearOtherShow();
    }
    void UpdateForOpenState()
    {
        help.NormalShow();
        help.ClearOtherShow();
    }
}
