// Stand-in for NGUI (third-party UI kit): UILabel; only the members the game calls.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public Color effectColor = Color.black;

	/// <summary>As NGUI does, null is kept as an empty string.</summary>
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
