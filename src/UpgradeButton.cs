/*
 * Forwards a click to PurchaseHandler to buy the attribute set by InitValue, ignoring repeat
 * clicks until the handler reports success or failure.
 */
using UnityEngine;

public class UpgradeButton : MonoBehaviour {
    AttributeType type;
    bool _purchaseInProgress = false;

	public void InitValue(AttributeType type)
	{
		this.type = type;
	}

	public void OnClick()
	{
        if (_purchaseInProgress)
            return;

        // Set before the call so that a callback made during PurchaseAttribute can clear it.
        _purchaseInProgress = true;
        PurchaseHandler.Instance.PurchaseAttribute(type, this);
	}

    public void PurchaseFailure()
    {
        _purchaseInProgress = false;
    }

    public void PurchaseSuccessful()
    {
        _purchaseInProgress = false;
    }
}
