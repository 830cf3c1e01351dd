// Stand-in for NGUI (third-party UI kit): UIRoot, the UI's virtual-height scaling (fixed size); only the members the game calls.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	/// <summary>The screen's height in UI units.</summary>
	public int manualHeight = 720;

	/// <summary>UI units per screen pixel.</summary>
	public float pixelSizeAdjustment
	{
		get { return (float)manualHeight / Screen.height; }
	}
}
