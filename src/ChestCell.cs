/*
 * One slot in the scrolling row of silver chest containers. ChestList creates each slot and tells
 * it which State to show. ChangeState switches between the filled, empty and locked visuals.
 * Clicking a slot in the Buy state spends keys to add one container and asks the list to refresh.
 */
using UnityEngine;

public class ChestCell : MonoBehaviour {
    public enum State
    {
        Normal,
        Empty,
        Buy , //有钱用钱解锁
        Unlocked //没钱领悟解锁
       ,None
    }
    [SerializeField]
    private GameObject unlockGo;
    [SerializeField]
    private GameObject emptyGo;
    [SerializeField]
    private GameObject normalGo;
    [SerializeField]
    private GameObject buyBtn;
    [SerializeField]
    private GameObject unlockBtn;
    [SerializeField]
    private UISprite fillspr;
    public BoxCollider collider;


    private State state;
    private ChestList list;
	public void InitValue(ChestList list)
    {
        this.list = list;

        // Starting from None means the first ChangeState call from Refresh always applies its
        // visuals and is not skipped as a repeat.
        state = State.None;

    }

    public void ChangeState(State state)
    {
        // A repeated state is ignored, so visuals are only rebuilt on a real change.
        if (this.state == state)
            return;

        switch (state)
        {
            case State.Normal:
                normalGo.SetActive(true);
                emptyGo.SetActive(false);
                unlockGo.SetActive(false);
                // Only the Buy state turns the collider on. OnClick can therefore only be reached
                // from a slot in that state.
                this.collider.enabled = false;
                break;
            case State.Empty:
                normalGo.SetActive(false);
                emptyGo.SetActive(true);
                unlockGo.SetActive(false);
                this.collider.enabled = false;
                break;
            case State.Unlocked:
                normalGo.SetActive(false);
                emptyGo.SetActive(false);
                unlockGo.SetActive(true);
                unlockBtn.SetActive(true);
                buyBtn.SetActive(false);
                fillspr.spriteName = "PetR_btn_yylanh";
                this.collider.enabled = false;
                break;
            case State.Buy:
                normalGo.SetActive(false);
                emptyGo.SetActive(false);
                unlockGo.SetActive(true);
                unlockBtn.SetActive(false);
                buyBtn.SetActive(true);
                fillspr.spriteName = "PetR_btn_yyl";
                this.collider.enabled = true;
                break;
        }

        this.state = state;
    }

    void OnClick()
    {
        // The cost is a fixed 10 keys. After paying, the container count grows by one and Refresh
        // moves the Buy slot one place to the right.
        if(GameDataInfo.Instance.amountOfKeys >= 10)
        {
            GameDataInfo.Instance.amountOfKeys -= 10;
            GameDataInfo.Instance.SliverChestContainerCount += 1;
            list.Refresh();
        }else
        {
            // When there are too few keys, no container is added; the purchase flow for 10 keys is
            // started instead.
            PurchaseHandler.Instance.PurchaseKeysIfNeeded(10);
        }
    }

}
