/*
 * Shows and sells the gold chest. Show writes its price to the label. OnBuyButtonClick, when keys
 * are short, calls PurchaseKeysIfNeeded with the full price and deducts nothing. Otherwise it
 * subtracts the price and opens the chest popup.
 */
using UnityEngine;

public class GoldChestHelp : MonoBehaviour
{
    [SerializeField]
    private UILabel price;
    public void Show()
    {
        // The gold entry of Chest._chestData gives the price, the same entry OnBuyButtonClick
        // charges.
        price.text = Chest._chestData[(int)Chest.Type.Gold].GetTotalPrice().ToString();
    }
    public void OnBuyButtonClick()
    {
        var need = Chest._chestData[(int)Chest.Type.Gold].GetTotalPrice();

        // Example: at price 50, holding 30 keys calls the purchase handler, while holding 60
        // leaves 10 and opens the chest.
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
