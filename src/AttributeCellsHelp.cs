/*
 * Builds and refreshes the four attribute rows of the character screen. InitAttributeCells takes
 * the current character's attributes and spawns one AttributeCell under the grid for each
 * AttributeType value from 0 to 3. It names each cell, fills it from the attribute of that type,
 * lays out the grid and shows the mask while the character is locked. The UpdateAttributeCells
 * overloads later push new maxima into the stored cells and redraw them. UpdateMask toggles the
 * mask alone.
 */
using UnityEngine;

public class AttributeCellsHelp : MonoBehaviour {
	[SerializeField]
	private GameObject attributeCellPrefab;
	[SerializeField]
	private GameObject maskGo;
	[SerializeField]
	private UIGrid grid;
	private AttributeCell[] attributeCells;
	/// <summary>
	/// The character's attribute array must have exactly this length, and the casts assume
	/// AttributeType values 0 to 3.
	/// </summary>
	private int attributeCount = 4;


	// init from CharacterScreen.cs
	public void InitAttributeCells()
	{
		attributeCells = new AttributeCell[attributeCount];
		Characters.CharacterType type = Characters.characterOrder[GameDataInfo.Instance.currentCharacter];
		Characters.CharacterAttribute[] attributes = Characters.characterData[type].attributes;
		// On a mismatch the method logs an error and returns before any cell is created.
		if (attributes.Length != attributeCount)
		{
			Debug.LogError(string.Format("The Length of CharacterType:{0}'s attributes is not equal of {1}", type, attributeCount));
			return;
		}
		Characters.CharacterAttribute tempCharacterAttribute = null;
		GameObject tempGo = null;
		AttributeCell tempAttributeCell = null;
		AttributeType tempAttributeType = AttributeType.NOTSET;
		for (int i = 0; i < attributeCount; i++)
		{
			tempAttributeType = (AttributeType)i;
			tempGo = NGUITools.AddChild(grid.gameObject, attributeCellPrefab);
			// The two-digit index keeps rows ordered by name; for example, index 1 yields "01"
			// followed by the type name.
			tempGo.name = string.Format("{0:D2}{1}", i, tempAttributeType);
			tempCharacterAttribute = null;
			// This is a linear search for the attribute whose type matches this row, because the
			// data array need not be in type order.
			for (int j = 0; j < attributeCount; j++)
			{
				tempCharacterAttribute = attributes[j];
				if (tempCharacterAttribute.type == tempAttributeType)
				{
					break;
				}
			}
			if (tempCharacterAttribute == null)
			{
				Debug.LogError(string.Format("The CharacterType:{0}'s attributes is not contain {1}", type, tempAttributeType));
				return;
			}
			tempAttributeCell = tempGo.GetComponent<AttributeCell>();
			// InitValue draws the cell at once, so each row shows its tier before the grid is laid
			// out.
			tempAttributeCell.InitValue(tempCharacterAttribute);
			attributeCells[i] = tempAttributeCell;
		}
		// Reposition runs once, after all children exist, so the grid lays them out together.
		grid.Reposition();
		maskGo.SetActive(!GameDataInfo.Instance.IsCharacterTypeUnlock(type));
	}

	public void UpdateAttributeCells(Characters.CharacterType type)
	{
		Characters.CharacterAttribute[] attributes = Characters.characterData[type].attributes;
		// This overload looks up the given character's attributes and hands them to the array
		// overload.
		UpdateAttributeCells(attributes);
	}

	public void UpdateMask(Characters.CharacterType type)
	{
		maskGo.SetActive(!GameDataInfo.Instance.IsCharacterTypeUnlock(type));
	}

	public void UpdateAttributeCells(Characters.CharacterAttribute[] attributes)
	{
		// InitAttributeCells must run first. Each row takes the max of the attribute of its type,
		// as the data array need not be in type order; the new max is set before OnUpdate so the
		// redraw uses it.
		for (int i = 0; i < attributeCount; i++)
		{	
			for (int j = 0; j < attributeCount; j++)
			{
				if (attributes[j].type == (AttributeType)i)
				{
					attributeCells[i].OnChangeValue(attributes[j].max);
				}
			}
			attributeCells[i].OnUpdate();
		}
	}
}
