/*
 * Awake publishes the component as Instance, so callers need this scene object awake first. The
 * menu model replaces whatever sits under its anchor, while race game-over models are added
 * without clearing, so ClearModels is what empties all three anchors.
 */
using UnityEngine;

/// <summary>
/// Places character models (blank placeholders named after type and theme) under the UI's 3D
/// anchors and clears them.
/// </summary>
public class UIModelController : MonoBehaviour
{
	public static UIModelController Instance { get; private set; }

	public GameObject CelebrationPopupAnchor;
	[SerializeField]
	private Transform menuCharacterAnchor;
	[SerializeField]
	private Transform raceGameOverAnchor;

	void Awake()
	{
		Instance = this;
	}

	public void ShowMenuCharacterModel(Characters.CharacterType type, int themeId)
	{
		Clear(menuCharacterAnchor);
		AddModel(menuCharacterAnchor, type, themeId, menuCharacterAnchor.position);
	}

	public void ActivateRaceGameOverModel(Characters.CharacterType type, int themeId, Vector3 position)
	{
		AddModel(raceGameOverAnchor, type, themeId, position);
	}

	/// <summary>
	/// Makes the choice the character played in the next run.
	/// </summary>
	public void SelectCharacterForPlay(Characters.CharacterType type, int themeId)
	{
		GameDataInfo.Instance.currentCharacter = (int)type;
		GameDataInfo.Instance.currentThemeIndex = themeId;
		GameDataInfo.Instance.SetIndexForLastSelectedTheme(type, themeId);
	}

	public void ClearModels()
	{
		Clear(menuCharacterAnchor);
		Clear(raceGameOverAnchor);
		Clear(CelebrationPopupAnchor.transform);
	}

	static void Clear(Transform anchor)
	{
		// Unity's Destroy takes effect at frame end, so children cleared here still exist, beside
		// any new model, until then.
		for (int i = anchor.childCount - 1; i >= 0; i--)
		{
			Destroy(anchor.GetChild(i).gameObject);
		}
	}

	static void AddModel(Transform anchor, Characters.CharacterType type, int themeId, Vector3 position)
	{
		// For theme 2, the name is the type's enum name followed by "_2".
		GameObject model = new GameObject(string.Format("{0}_{1}", type, themeId));
		model.transform.parent = anchor;
		// Set after parenting as a world position; the menu passes its anchor's own position,
		// placing the model at the anchor.
		model.transform.position = position;
		model.layer = anchor.gameObject.layer;
	}
}
