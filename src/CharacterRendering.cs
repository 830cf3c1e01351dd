using UnityEngine;

/// <summary>
/// Gives the menu and the game the animation of the runner's current model.
/// </summary>
public class CharacterRendering : MonoBehaviour
{
	static CharacterRendering instance;

	public static CharacterRendering Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<CharacterRendering>();
			}
			return instance;
		}
	}

	public Animation characterAnimation
	{
		get { return Character.Instance.characterModel.characterAnimation; }
	}
}
