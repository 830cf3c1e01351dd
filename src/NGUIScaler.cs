using UnityEngine;

[RequireComponent(typeof(UIRoot))]
public class NGUIScaler : MonoBehaviour {
    UIRoot UIRoot;

	void Awake () {
		UIRoot = gameObject.GetComponent<UIRoot>();

		// Keeps a 320-wide design. For example, 640x1136 gives 1136 / 2 = 568 as the manual
		// height.
		if (UIBaseScreen.IsOutOfProportion()) //Out of proportion case
		{	
			if (Screen.height > 480)
			{
				float convertScale = (Screen.width / 320f);
				float UIHeight = Screen.height / convertScale;
				UIRoot.manualHeight = (int)UIHeight;
			}
		} 
		else 
		{
			UIRoot.manualHeight = 480;
		}
	}
}
