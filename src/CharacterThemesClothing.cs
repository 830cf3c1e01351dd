using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The character screen's theme buttons: button i shows theme i of the shown character, and the
/// selected one is drawn larger.
/// </summary>
public class CharacterThemesClothing : MonoBehaviour
{
	[SerializeField]
	private CharacterThemeButton[] themeButtons;

	public void InitThemeButtons()
	{
		for (int i = 0; i < themeButtons.Length; i++)
		{
			themeButtons[i].Init(i, this);
		}
	}

	/// <summary>
	/// Buttons beyond the character's themes are hidden; the others take their theme's colours.
	/// </summary>
	public void ChangeThemeButtonsStatusAccordingThemes(List<CharacterTheme> themes)
	{
		for (int i = 0; i < themeButtons.Length; i++)
		{
			bool hasTheme = i < themes.Count;
			themeButtons[i].gameObject.SetActive(hasTheme);
			if (hasTheme)
			{
				themeButtons[i].ChangeColor(themes[i].buttonBgColor, themes[i].buttonIconColor);
			}
		}
	}

	public void UpdateUI(int themeId)
	{
		for (int i = 0; i < themeButtons.Length; i++)
		{
			themeButtons[i].transform.localScale = i == themeId ? Vector3.one * 1.2f : Vector3.one;
		}
	}

	public void OnThemeButtonClick(int index)
	{
		CharacterScreenManager.Instance.OnThemeButtonClick(index);
		UpdateUI(index);
	}
}
