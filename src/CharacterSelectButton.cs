/*
 * Shows one button whose look and click action depend on whether the currently shown character and
 * theme are owned, buyable or locked. ReloadButton reads the shown pair from
 * CharacterScreenManager, and SetStateAccordingCharacterInfo picks a state from it. SetState then
 * toggles the three child objects, and a per-state method fills the labels and the background
 * sprite. Clicks do nothing until Init has run. A click in Buy starts a purchase, and a click in
 * Select on an unselected pair makes it the selection and redraws the button.
 */
using UnityEngine;

public class CharacterSelectButton : MonoBehaviour 
{
	public enum State
	{
		Select,
		Locked,
		Buy,
		None
	}
	/// <summary>
	/// Starting at None makes the first SetState apply its object toggles, since SetState skips
	/// repeats.
	/// </summary>
	State state = State.None;
	
	[SerializeField]
	UISprite fillBgSpr;
	
	[SerializeField]
	GameObject selectGo;
	
	[SerializeField]
	GameObject buyGo;
	
	[SerializeField]
	GameObject lockedGo;
	
	[SerializeField]
	UILabel selectLbl;
	
	[SerializeField]
	UILabel buyAmountLbl;
	
	[SerializeField]
	UISprite buyUnitSpr;
	
	[SerializeField]
	UILabel buyYouHaveLbl;
	
	[SerializeField]
	UILabel lockedAmountLbl;
	
	[SerializeField]
	UISprite lockedUnitSpr;
	
	[SerializeField]
	UILabel lockedYouHaveLbl;
	
	[SerializeField]
	UILabel lockDescripeLbl;
	
	Characters.CharacterType type;
	int themeId;
	bool isSelected;
	Characters.UnlockType unlockType;
	int price;
	string lockDescipe;
	bool _inited;

	/// <summary>
	/// Resetting to None forces the next ReloadButton to reapply the child object toggles even if
	/// the state is unchanged.
	/// </summary>
	public void Init()
	{	
		_inited = true;
		state = State.None;
	}
	
	public void OnClick()
	{
		if (!_inited)
			return;
		if (state == State.Buy)  {
			PurchaseHandler.Instance.PurchaseCharacter(type, themeId);
		} else if (state == State.Select && !isSelected) {
			CharacterScreenManager.Instance.SelectCharacter(type, themeId);
			ReloadButton();
		}
	}
	
	public void ReloadButton() {
		type = CharacterScreenManager.Instance.CurrentShowCharacterType;
		themeId = CharacterScreenManager.Instance.CurrentShowCharacterThemeId;			
		SetStateAccordingCharacterInfo(type, themeId);
	}
	
	void SetStateAccordingCharacterInfo(Characters.CharacterType type, int themeId) {
		// Defaults come from the character entry. When a theme exists for this id, it overrides
		// the unlock type, price and description.
		Characters.Model characterInfo = Characters.characterData[type];
		CharacterTheme theme = CharacterThemes.GetThemeForCharacter(type, themeId);
		
		unlockType = characterInfo.unlockType;
		price = characterInfo.Price;
		lockDescipe = string.Empty;

		bool isCharacterTypeUnlock = GameDataInfo.Instance.IsCharacterTypeUnlock(type);
		bool isHaveTheme = (theme != null);
		bool isThemeUnlocked = false;
		
		if (isHaveTheme) {
			unlockType = theme.unlockType;
			price = theme.price;
			lockDescipe = theme.unlockDescription;
			isThemeUnlocked = GameDataInfo.Instance.IsThemeUnlockedForCharacter(type, themeId);
		}
				
		// There are three outcomes. Select applies when the character is unlocked and its theme,
		// if any, is unlocked. Locked applies only when neither the character nor its existing
		// theme is unlocked. Buy covers everything else, for example an unlocked character with a
		// locked theme, or a locked character with no theme.
		if (isCharacterTypeUnlock && (!isHaveTheme || isThemeUnlocked)) {
			SetState(State.Select);
			// Selected means this pair equals the saved current character and theme index, not the
			// shown pair.
			isSelected = (GameDataInfo.Instance.currentCharacter == (int)type && GameDataInfo.Instance.currentThemeIndex == themeId);
			ChangeStateToSelectState();
		}  else if (!isCharacterTypeUnlock && isHaveTheme && !isThemeUnlocked) {
			SetState(State.Locked);
			ChangeStateToLockState();
		} else {
			SetState(State.Buy);
			ChangeStateToBuyState();
		}
	}
	
	void ChangeButtonBgSprite(int id) {
		// The id is substituted into the atlas format string. The locked state uses 1, the
		// selected look uses 2, and buy or unselected select use 3.
		fillBgSpr.spriteName = string.Format(UIPosScalesAndNGUIAtlas.Instance.fillSpriteNameFormat, id);
	}
	
	void SetState(State state) {
		// Skipping a repeat avoids re-toggling objects. None has no case, so it leaves them as
		// they are.
		if (this.state == state)
			return;

		this.state = state;
				
		switch (state) 
		{
		case State.Buy:
			buyGo.SetActive(true);
			selectGo.SetActive(false);
			lockedGo.SetActive(false);
			break;
		case State.Locked:
			buyGo.SetActive(false);
			selectGo.SetActive(false);
			lockedGo.SetActive(true);
			break;
		case State.Select:
			buyGo.SetActive(false);
			selectGo.SetActive(true);
			lockedGo.SetActive(false);
			break;
		}
	}
	
	void ChangeStateToBuyState() {
		ChangeButtonBgSprite(3);
		switch (unlockType) {
		case Characters.UnlockType.coins:
			buyUnitSpr.spriteName = UIPosScalesAndNGUIAtlas.Instance.coin;	
			buyYouHaveLbl.text = string.Empty;
			break;
		case Characters.UnlockType.keys:
			buyUnitSpr.spriteName = UIPosScalesAndNGUIAtlas.Instance.key;	
			buyYouHaveLbl.text = string.Empty;
			break;		
		case Characters.UnlockType.fragments:
			buyUnitSpr.spriteName = UIPosScalesAndNGUIAtlas.Instance.fragment;
			// Only fragment prices show the player's current fragment count. Coin and key prices
			// clear this label.
			buyYouHaveLbl.text = string.Format("You Have {0}", GameDataInfo.Instance.amountOfFragments);
			break;
		}
		buyAmountLbl.text = price.ToString();
	}
	
	void ChangeStateToSelectState() {
		if (isSelected) {
			ChangeButtonBgSprite(2);
			selectLbl.text = "Selected";
		} else {
			ChangeButtonBgSprite(3);
			selectLbl.text = "Select";
		}
	}
	
	void ChangeStateToLockState() {
		ChangeButtonBgSprite(1);
		switch (unlockType) {
		case Characters.UnlockType.coins:
			lockedUnitSpr.spriteName = UIPosScalesAndNGUIAtlas.Instance.coin;	
			lockedYouHaveLbl.text = string.Empty;
			break;
		case Characters.UnlockType.keys:
			lockedUnitSpr.spriteName = UIPosScalesAndNGUIAtlas.Instance.key;
			lockedYouHaveLbl.text = string.Empty;
			break;		
		case Characters.UnlockType.fragments:
			lockedUnitSpr.spriteName = UIPosScalesAndNGUIAtlas.Instance.fragment;
			lockedYouHaveLbl.text = string.Format("You Have: {0}", GameDataInfo.Instance.amountOfFragments);
			break;
		}
		lockedAmountLbl.text = price.ToString();
		lockDescripeLbl.text = lockDescipe;
	}
}
