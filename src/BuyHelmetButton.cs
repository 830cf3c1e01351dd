/*
 * Shows a helmet pack of size number, with its price and the owned helmet count. Clicking hands
 * this button to PurchaseHandler, and PurchaseSuccessful adds number helmets. The count label
 * refreshes on each powerup-amount change while the button is enabled.
 */
using UnityEngine;

public class BuyHelmetButton : MonoBehaviour {
   public int number;
   bool _amountLabelRepositioned;
   bool _purchaseInProgress;

   [SerializeField]
   UILabel amountLabel, priceLabel;

   void OnClick() {
      if (!_purchaseInProgress)
         PurchaseHandler.Instance.PurchaseHelmet(this);
   }

   void OnDisable() {
      // Unsubscribing here pairs with OnEnable, so a disabled button no longer gets updates.
      GameDataInfo.Instance.onPowerupAmountChanged -= UpdateLabels;
   }

   void OnEnable() {
      GameDataInfo.Instance.onPowerupAmountChanged += UpdateLabels;
      UpdateLabels();
   }

   public void PurchaseFailure() {
      _purchaseInProgress = false;
      UIScreenController.Instance.ClosePopup();
   }

   public void PurchaseSuccessful() {
      _purchaseInProgress = false;
      GameDataInfo.Instance.IncreaseUpgradeAmount(PropType.helmet, number);
   }

   void Start() {
      var upgrade = Upgrades.upgrades[PropType.helmet];
      // Shows the level-0 price times the pack size, e.g. a price of 50 with number 3 shows 150.
      priceLabel.text = (upgrade.getPrice(0) * number).ToString();
   }

   void UpdateLabels() {
      amountLabel.text = GameDataInfo.Instance.GetUpgradeAmount(PropType.helmet).ToString();

      // The flag limits the one-unit shift to once per button, however often labels refresh.
      if (DeviceInfo.Instance.isHighres && !_amountLabelRepositioned) {
         amountLabel.transform.localPosition = new Vector3(amountLabel.transform.localPosition.x + 1, amountLabel.transform.localPosition.y, amountLabel.transform.localPosition.z);
         _amountLabelRepositioned = true;
      }
   }
}
