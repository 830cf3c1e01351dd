using UnityEngine;

/// <summary>
/// The helmet model on the runner: shown in the menu while the player owns helmets, and in a run
/// while the helmet attachment is worn.
/// </summary>
public class Helmet : MonoBehaviour
{
	public enum HelmAbility
	{
		Default,
	}

	static Helmet instance;

	public static Helmet Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<Helmet>();
			}
			return instance;
		}
	}

	public void ShowInMenu()
	{
		Show(GameDataInfo.Instance.GetUpgradeAmount(PropType.helmet) > 0);
	}

	void Update()
	{
		Game game = Game.Instance;
		if (game.IsInGame.Value)
		{
			Show(game.attachment.IsActive(game.attachment.Helmet));
		}
	}

	void Show(bool show)
	{
		foreach (Renderer part in GetComponentsInChildren<Renderer>(true))
		{
			part.enabled = show;
		}
	}
}
