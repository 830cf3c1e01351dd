// Stand-in for NGUI (third-party UI kit): UIAnchor, keeps an object at its anchored place plus a pixel offset; only the members the game calls.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Vector2 pixelOffset = Vector2.zero;

	Vector3 mAnchoredPos;

	/// <summary>The place the scene put the object (by the first frame) is the anchor point.</summary>
	void Start()
	{
		mAnchoredPos = transform.localPosition;
	}

	void Update()
	{
		transform.localPosition = new Vector3(mAnchoredPos.x + pixelOffset.x, mAnchoredPos.y + pixelOffset.y, mAnchoredPos.z);
	}
}
