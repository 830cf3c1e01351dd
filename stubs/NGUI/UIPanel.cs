// Stand-in for NGUI (third-party UI kit): UIPanel, the clipping scroll area; only the members the game calls.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	/// <summary>Centre (x, y) and size (z, w) of the clip region; a size of zero means no clipping.</summary>
	public Vector4 baseClipRegion;

	/// <summary>The clipped area's size, or the screen's when the panel does not clip.</summary>
	public Vector2 GetViewSize()
	{
		if (baseClipRegion.z > 0f && baseClipRegion.w > 0f)
		{
			return new Vector2(baseClipRegion.z, baseClipRegion.w);
		}
		return new Vector2(Screen.width, Screen.height);
	}
}
