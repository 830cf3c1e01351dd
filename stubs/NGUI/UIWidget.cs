// Stand-in for NGUI (third-party UI kit): UIWidget, the base of labels and sprites; only the members the game calls.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	/// <summary>Size in UI units; tables lay their cells out by the widgets' rectangles.</summary>
	public int width = 100;
	public int height = 100;

	public Transform cachedTransform
	{
		get { return transform; }
	}
}
