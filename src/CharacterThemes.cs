using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clothing themes per character, read from Resources/Text/CharacterThemes. A character's themes
/// are indexed by theme id; id 0 is the character's own look, bought with the character itself.
/// </summary>
public static class CharacterThemes
{
	/// <summary>
	/// Colours are stored as "r,g,b,a" strings beside the theme.
	/// </summary>
	[Serializable]
	private class Row
	{
		public Characters.CharacterType character;
		public string bg;
		public string icon;
		public CharacterTheme theme;
	}

	[Serializable]
	private class Table
	{
		public Row[] themes;
	}

	private static Dictionary<Characters.CharacterType, List<CharacterTheme>> _themes = new Dictionary<Characters.CharacterType, List<CharacterTheme>>();

	public static void LoadFile()
	{
		TextAsset text = Resources.Load<TextAsset>("Text/CharacterThemes");
		_themes.Clear();
		foreach (Row row in JsonUtility.FromJson<Table>(text.text).themes)
		{
			row.theme.buttonBgColor = CharacterTheme.StringToColor32(row.bg);
			row.theme.buttonIconColor = CharacterTheme.StringToColor32(row.icon);
			if (!_themes.ContainsKey(row.character))
			{
				_themes[row.character] = new List<CharacterTheme>();
			}
			_themes[row.character].Add(row.theme);
		}
	}

	/// <summary>
	/// All themes of the character, the own look first, or null when it has none.
	/// </summary>
	public static List<CharacterTheme> TryGetCustomThemesForChar(Characters.CharacterType type)
	{
		List<CharacterTheme> themes;
		_themes.TryGetValue(type, out themes);
		return themes;
	}

	/// <summary>
	/// The custom theme with that id, or null for the own look (id 0) and unknown ids, so that
	/// price and unlock come from the character.
	/// </summary>
	public static CharacterTheme GetThemeForCharacter(Characters.CharacterType type, int themeId)
	{
		List<CharacterTheme> themes = TryGetCustomThemesForChar(type);
		if (themes == null || themeId <= 0 || themeId >= themes.Count)
		{
			return null;
		}
		return themes[themeId];
	}
}
