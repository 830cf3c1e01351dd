/*
 * Shows one character attribute as a row of tier slots with an upgrade button. InitValue copies
 * the attribute's display data, caps its maximum at the slot count and draws the row through
 * OnUpdate. While the cell is enabled, OnUpdate also runs after each upgrade purchase.
 * OnChangeValue only stores a new capped maximum, so OnUpdate must follow it before the change
 * shows.
 */
using UnityEngine;

public class AttributeCell : MonoBehaviour {
	[SerializeField]
	private UISprite iconSpr;
	[SerializeField]
	private UISprite iconInBtnSpr;
	[SerializeField]
	private UILabel describeLbl;
	[SerializeField]
	private UILabel needLbl;
	[SerializeField]
	private UILabel haveLbl;
	[SerializeField]
	private GameObject btnGo;
	[SerializeField]
	private UISprite[] slots;

	[SerializeField]
	private UpgradeButton upgradeButton;

	private int max;
	private int current;
	private AttributeType type;

	private bool _inited;

	public void InitValue(Characters.CharacterAttribute attribute)
	{
		max = attribute.max;
		// The cap keeps the slot loops inside the array; for example, max 7 with 5 slots becomes
		// 5.
		if (max > slots.Length)
		{
			max = slots.Length;
		}
		type = attribute.type;
		iconSpr.spriteName = attribute.icon;
		iconInBtnSpr.spriteName = attribute.iconInBtnIcon;
		describeLbl.text = attribute.decription;
		_inited = true;

		// init Upgrade btn with TYPE , once.
		upgradeButton.InitValue(type);

		OnUpdate();
	}

	public void OnUpdate()
	{
		int temp = GameDataInfo.Instance.GetTiersOfCurrentShowCharacter(type);
		// Before InitValue, type and max are unset, so nothing is drawn.
		if (!_inited) { return; }
		current = temp;
		// For tier 2, max 4 and 5 slots, slots 0 and 1 take sprite variant 2, slots 2 and 3 take
		// variant 1, and slot 4 is hidden.
		for (int i = 0; i < temp; i++)
		{
			slots[i].enabled = true;
			slots[i].spriteName = string.Format(UIPosScalesAndNGUIAtlas.Instance.slotFormat, 2);
		}
		for (int i = temp; i < max; i++)
		{
			slots[i].enabled = true;
			slots[i].spriteName = string.Format(UIPosScalesAndNGUIAtlas.Instance.slotFormat, 1);
		}
		for (int i = max; i < slots.Length; i++)
		{
			slots[i].enabled = false;
		}
		// At the maximum tier the button is hidden, so the token count and price are only
		// refreshed below it.
		if (current == max)
		{
			btnGo.SetActive(false);
		}
		else
		{
			btnGo.SetActive(true);
			haveLbl.text = string.Format("You Have: {0}", GameDataInfo.Instance.GetAttributeTokenAmount(type));
			Upgrade temUpgrade = Upgrades.upgrades[GameDataInfo.Instance.ConvertAttributeTypeToPropType(type)];
			needLbl.text = temUpgrade.getPrice(current).ToString();
		}
	}

	// reset the max value
	public void OnChangeValue(int max)
	{
		this.max = max;
		if (this.max > slots.Length)
		{
			this.max = slots.Length;
		}
	}

	private void OnEnable()
	{
		// Subscribing here and removing in OnDisable means only enabled cells redraw after a
		// purchase.
		PurchaseHandler.Instance.AddOnUpgradePurchase(OnUpdate);
	}
	private void OnDisable()
	{
		PurchaseHandler.Instance.RemoveOnUpgradePurchase(OnUpdate);
	}
}
