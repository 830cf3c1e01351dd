// Stand-in for NGUI (third-party UI kit): UISprite, drawn by sprite name from the atlas; only the members the game calls.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}
}
