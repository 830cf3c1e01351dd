/*
 * On Awake, sets the UI root's manual height: 480 normally, or, on out-of-proportion screens
 * taller than 480 pixels, the height that keeps the width at 320 units.
 */
using UnityEngine;

[RequireComponent(typeof(UIRoot))]
public class NGUIScaler : MonoBehaviour {
    UIRoot uiRoot;

	void Awake () {
		uiRoot = gameObject.GetComponent<UIRoot>();

		if (UIBaseScreen.IsOutOfProportion()) //Out of proportion case
		{	
			if (Screen.height > 480)
			{
				// For example, 1080x2340 gives a scale of 3.375 and a height of 693.
				float convertScale = (Screen.width / 320f);
				float UIHeight = Screen.height / convertScale;
				uiRoot.manualHeight = (int)UIHeight;
			}
		} 
		else 
		{
			uiRoot.manualHeight = 480;
		}
	}
}
