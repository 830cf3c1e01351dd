using UnityEngine;

/// <summary>
/// Shared UI positions and atlas sprite names, set in the inspector on the UI root.
/// </summary>
public class UIPosScalesAndNGUIAtlas : MonoBehaviour
{
	public static UIPosScalesAndNGUIAtlas Instance { get; private set; }

	public Vector3 characterScreenSelectedButtonPos = new Vector3(0f, -150f, 0f);
	// {0} is the slot state: 1 empty, 2 filled.
	public string slotFormat = "attribute_slot_{0}";
	// {0} is the character select button's fill id.
	public string fillSpriteNameFormat = "button_fill_{0}";
	public string coin = "icon_coin";
	public string key = "icon_key";
	public string fragment = "icon_fragment";

	void Awake()
	{
		Instance = this;
	}
}
