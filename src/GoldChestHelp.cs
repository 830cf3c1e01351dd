using UnityEngine;

public class GoldChestHelp : MonoBehaviour
{
    [SerializeField]
    private UILabel price;
    public void Show()
    {
        // Index 2 of Chest._chestData gives the gold price, the same entry OnBuyButtonClick
        // charges.
        price.text = Chest._chestData[2].GetTotalPrice().ToString();
    }
    public void OnBuyButtonClick()
    {
        var need = Chest._chestData[2].GetTotalPrice();

        // When keys are short, no keys are taken and a key purchase is offered instead of opening
        // the chest.
        if (GameDataInfo.Instance.amountOfKeys < need)
        {
            PurchaseHandler.Instance.PurchaseKeysIfNeeded(need);
        }
        else
        {
            GameDataInfo.Instance.amountOfKeys -= need;

            Open();
        }

    }
    public void Open()
    {
        ChestScreenManager.chestTypeOfOpened = Chest.Type.Gold;
        UIScreenController.Instance.PushPopup("ChestPopup");
    }
}
