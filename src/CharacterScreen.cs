/*
 * Runs a character selection screen backed by the shared CharacterScreenManager, which holds the
 * character type and theme currently shown. Init builds a select button under the center anchor
 * and sets up the theme buttons and attribute cells. Show then draws the 3D model, the theme
 * panel, the attributes and the name for the manager's current character. Show subscribes to the
 * manager's theme-click and unlock events and Hide unsubscribes, so the handlers only fire while
 * the screen is visible. The arrow handlers move to the neighbouring character in
 * Characters.characterOrder, store it in the manager and redraw.
 */
using UnityEngine;

public class CharacterScreen : UIBaseScreen {

	[SerializeField] private Transform centerAnchor;
	[SerializeField] UILabel petNameLbl;
	[SerializeField] private GameObject characterSelectButtonPrefab;
	private CharacterScreenManager _characterScreenManager;
	[SerializeField] private CharacterThemesClothing _characterThemesClothing;
	private CharacterSelectButton _characterSelectButton;
    [SerializeField] private AttributeCellsHelp _attributeCellsHelp;

	private bool forceRefreshCharacter = false;

	private bool hasInited = false;
	void Awake()
	{
		_characterScreenManager = CharacterScreenManager.Instance;
	}

	/// <summary>
	/// Must run before Show, because Show and every handler use the _characterSelectButton created
	/// here.
	/// </summary>
	public override void Init ()
	{
		base.Init ();
		InitCharacterUI();

		InitializeCoinbox(true,true);
		hasInited = true;
	}

	void InitCharacterUI()
	{
		var currentButton = NGUITools.AddChild(centerAnchor.gameObject,characterSelectButtonPrefab);
		currentButton.transform.localPosition = UIPosScalesAndNGUIAtlas.Instance.characterScreenSelectedButtonPos;
		_characterSelectButton = currentButton.GetComponent<CharacterSelectButton>();
		_characterSelectButton.Init();

		_characterThemesClothing.InitThemeButtons();
	
        _attributeCellsHelp.InitAttributeCells();
	}
	public override void Show ()
	{
		base.Show ();

		if (forceRefreshCharacter)
		{
			forceRefreshCharacter = false;
		}

		UpdateCharacterModel ();

		// Show and Hide must come in pairs, since each Show adds one handler that only the next
		// Hide removes.
		_characterScreenManager.onThemeButtonClick+=OnThemeButtonClick;
		_characterScreenManager.onUnlockCharacter+=OnUnlockCharacter;
	}

	public override void Hide ()
	{
		base.Hide ();
		// Clearing the models on Hide stops the menu model from staying on screen after leaving.
		UIModelController.Instance.ClearModels();	
	
		_characterScreenManager.onThemeButtonClick-=OnThemeButtonClick;
		_characterScreenManager.onUnlockCharacter-=OnUnlockCharacter;
	}

	void OnThemeButtonClick(int themeId)
	{
        DisplayCharacter3DModel(_characterScreenManager.CurrentShowCharacterType,themeId);
		_characterSelectButton.ReloadButton();
	}

	void OnUnlockCharacter(Characters.CharacterType type,int themeId)
	{
        
		_characterSelectButton.ReloadButton();
        _attributeCellsHelp.UpdateMask(type);

	}

	void UpdateCharacterModel()
	{
		var currentType = _characterScreenManager.CurrentShowCharacterType;
		var currentThemeId = _characterScreenManager.CurrentShowCharacterThemeId;
		DisplayCharacter3DModel(currentType, currentThemeId);
		_characterSelectButton.ReloadButton();
		var themes = CharacterThemes.TryGetCustomThemesForChar(currentType);
		// A character with no custom themes gets no clothing panel, so the panel is hidden rather
		// than left showing the previous character's buttons.
		if (themes == null)
		{
			_characterThemesClothing.gameObject.SetActive(false);
		}
		else
		{
			_characterThemesClothing.gameObject.SetActive(true);
			_characterThemesClothing.ChangeThemeButtonsStatusAccordingThemes(themes);
			_characterThemesClothing.UpdateUI(currentThemeId);
		}

        _attributeCellsHelp.UpdateAttributeCells(currentType);
    _attributeCellsHelp.UpdateMask(currentType);

		petNameLbl.text = Characters.characterData[currentType].name;
    }

	private void DisplayCharacter3DModel(Characters.CharacterType type,int themeId)
    {
		UIModelController.Instance.ShowMenuCharacterModel(type,themeId);
    }

	void OnArrowClick(int add)
	{
		var ctype = _characterScreenManager.CurrentShowCharacterType;
		var index = Characters.characterOrder.IndexOf(ctype);
		// Adding the count before the modulo keeps the index from going negative. With 5
		// characters, index 0 and add -1 gives (0 - 1 + 5) % 5 = 4, the last character. The count
		// comes from characterData while the lookup uses characterOrder, so both need the same
		// length.
		index = (index + add + Characters.characterData.Count)% Characters.characterData.Count;
		ctype = Characters.characterOrder[index];
		// Switching characters restores the theme last selected for that character, not the theme
		// that was shown before.
		var id = GameDataInfo.Instance.GetIndexForLastSelectedTheme(ctype);
		_characterScreenManager.CurrentShowCharacterType = ctype;
		_characterScreenManager.CurrentShowCharacterThemeId = id;
		UpdateCharacterModel();
	}

	public void OnLeftArrowClick()
	{
		OnArrowClick (-1);
	}

	public void OnRightArrowClick()
	{
		OnArrowClick (1);

	}


}
