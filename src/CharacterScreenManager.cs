/*
 * Holds the character and theme shown on the character screen in one lazily created instance. It
 * sends selection, theme clicks and purchase results on to the model controller, the UI screen
 * controller and any subscribed delegates. The shown values start as sentinels and are filled from
 * saved game data on first read. A caller who sets them back to none or -1 gets the saved values
 * again on the next read.
 */
using UnityEngine;

public class CharacterScreenManager {
	public delegate void OnSelectCharacterDelegate();
	public OnSelectCharacterDelegate onSelectCharacter;
	
	private static CharacterScreenManager _instance;
	private Characters.CharacterType currentShowCharacterType = Characters.CharacterType.none;
	private int currentShowCharacterThemeId = -1;
	
	public static CharacterScreenManager Instance {
		get {
			if (_instance == null) {
				_instance = new CharacterScreenManager();
			}
			return _instance;
		}
	}
		
	public Characters.CharacterType CurrentShowCharacterType {
		get {
			if(currentShowCharacterType == Characters.CharacterType.none) {
				// The stored integer is cast to the enum, so the saved value must match an enum
				// member's number.
				currentShowCharacterType = (Characters.CharacterType)GameDataInfo.Instance.currentCharacter;
			}
			return currentShowCharacterType;
		}
		set {
			currentShowCharacterType = value;
		}
	}
	
	public int CurrentShowCharacterThemeId {
		get {
			if(currentShowCharacterThemeId == -1) {
				currentShowCharacterThemeId = GameDataInfo.Instance.currentThemeIndex;
			}
			return currentShowCharacterThemeId;
		}
		set {
			currentShowCharacterThemeId = value;
		}
	}
	
	public void CharacterPurchaseFailure() {
	}
	
	/// <summary>
	/// The shown pair is updated before the model is switched and listeners run. Saving comes last,
	/// after the unlock animation and the listeners.
	/// </summary>
	public void CharacterPurchaseSuccessful(Characters.CharacterType type, int themeId)  {
		currentShowCharacterType = type;
		currentShowCharacterThemeId = themeId;
		
		SelectCharacterForPlay();
		UIScreenController.Instance.ShowUnlockAnimationForCharacter(type, themeId);
		if (onUnlockCharacter != null)
		{
			onUnlockCharacter(type, themeId);
		}
		GameDataInfo.Instance.SaveIfDirty();
	}
	
	public delegate void OnUnlockCharacterDelegate(Characters.CharacterType type, int id);
	public OnUnlockCharacterDelegate onUnlockCharacter;
	
	public void SelectCharacter(Characters.CharacterType type, int themeId)
	{
		currentShowCharacterType = type;				
		currentShowCharacterThemeId = themeId;
		
		SelectCharacterForPlay();
		
		if (onSelectCharacter != null)
		{
			onSelectCharacter();
		}
	}
	
	void SelectCharacterForPlay()
	{
		UIModelController.Instance.SelectCharacterForPlay(currentShowCharacterType, currentShowCharacterThemeId);
	}
	public delegate void OnThemeButtonClickDelegate(int id);
	public OnThemeButtonClickDelegate onThemeButtonClick;
	/// <summary>
	/// Only records the theme and notifies listeners. Unlike SelectCharacter, it does not switch
	/// the model in play.
	/// </summary>
	public void OnThemeButtonClick(int themeId) {
		currentShowCharacterThemeId = themeId;
		if (onThemeButtonClick != null)
		{
			onThemeButtonClick(themeId);
		}
	}
}
