/*
 * A theme picker button that tints its own sprites and forwards clicks, with the index given in
 * Init, to its CharacterThemesClothing owner.
 */
using UnityEngine;

public class CharacterThemeButton : MonoBehaviour {
	
	[SerializeField]
	UISprite bgSpr;
	[SerializeField]
	UISprite IconSpr;

	int index;
	CharacterThemesClothing clothing;
	public void ChangeColor(Color bgClr, Color iconClr) 
	{
		if (bgSpr != null)
			bgSpr.color = bgClr;
		if (IconSpr != null)
			IconSpr.color = iconClr;
	}

	public void Init(int index, CharacterThemesClothing clothing) 
	{
		this.index = index;
		this.clothing = clothing;
	}
	
	public void OnClick() {
		// Clicks before Init do nothing.
		if (clothing != null)
			clothing.OnThemeButtonClick(index);	
	}
}
