/*
 * Serializable theme data for a character, read and written as JSON through Unity's JsonUtility,
 * with helpers that turn a Color32 into "r,g,b,a" text and back.
 */
using UnityEngine;

[System.Serializable]
public class CharacterTheme {
	public int price;
	public Characters.UnlockType unlockType;
	public Color32 buttonBgColor;
	public Color32 buttonIconColor;
	
	public string unlockDescription;
	
	public string title;
	public string description;	
	public int uiPriority;
	
	public string ToJson() {
		return JsonUtility.ToJson(this);	
	}
	
	public CharacterTheme Parse(string json) {
		// Fields missing from the JSON keep their current values, and the same instance is
		// returned.
		JsonUtility.FromJsonOverwrite(json, this);
		return this;
	}
	
	public static string Color32ToString(Color32 color) 
	{
		return string.Format("{0},{1},{2},{3}", color.r, color.g, color.b, color.a);
	}
	
	public static Color32 StringToColor32(string str) 
	{
		string[] colorStrings = str.Split(",".ToCharArray());
		Color32 color = new Color32();
		
		// Fewer than four parts gives an all-zero color. A part that fails to parse, such as
		// "300", stays zero, and parts past the fourth are ignored. For example, "255,128,0,255"
		// gives r 255, g 128, b 0, a 255.
		if(colorStrings.Length >= 4)
		{
			byte byteValue = 0;
			if(byte.TryParse(colorStrings[0], out byteValue))
			{
				color.r = byteValue;
			}		
			if(byte.TryParse(colorStrings[1], out byteValue))
			{
				color.g = byteValue;
			}
			if(byte.TryParse(colorStrings[2], out byteValue))
			{
				color.b = byteValue;
			}
			if(byte.TryParse(colorStrings[3], out byteValue))
			{
				color.a = byteValue;			
			}
		}
		return color;
	}
}
