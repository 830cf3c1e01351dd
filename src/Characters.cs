using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Character table read from Resources/Text/Characters: each character's name, unlock price and
/// four attributes, and the order the character screen browses them in.
/// </summary>
public class Characters
{
	/// <summary>
	/// Values run 0, 1, 2... in declaration order (DebugData casts its grid index), with none last.
	/// </summary>
	public enum CharacterType
	{
		cat,
		tiger,
		panda,
		fox,
		none
	}

	public enum UnlockType
	{
		free,
		coins,
		keys,
		fragments
	}

	[Serializable]
	public class CharacterAttribute
	{
		public AttributeType type;
		public int max;
		public string icon;
		public string iconInBtnIcon;
		public string decription;
	}

	[Serializable]
	public class Model
	{
		public CharacterType type;
		public string name;
		public UnlockType unlockType;
		public int Price;
		public CharacterAttribute[] attributes;
	}

	[Serializable]
	private class Table
	{
		public CharacterType[] order;
		public Model[] characters;
	}

	public static Dictionary<CharacterType, Model> characterData = new Dictionary<CharacterType, Model>();
	public static List<CharacterType> characterOrder = new List<CharacterType>();

	public static void LoadFile()
	{
		TextAsset text = Resources.Load<TextAsset>("Text/Characters");
		Table table = JsonUtility.FromJson<Table>(text.text);
		characterData.Clear();
		foreach (Model model in table.characters)
		{
			characterData[model.type] = model;
		}
		characterOrder = new List<CharacterType>(table.order);
	}
}
