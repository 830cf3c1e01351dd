using System;
using System.Collections.Generic;
using MiniJSONs;

/// <summary>
/// The player's leaderboard profile. It travels to the server as the info JSON of ToUserInfo:
/// c country, w week of the last medal update, g/s/b medal counts and nick.
/// </summary>
public class TopRunData
{
	public delegate void OnCountryChangedEvent(string country);

	public event OnCountryChangedEvent onCountryChange;

	public string playerName = string.Empty;
	public string WeekString = string.Empty;
	public int hasGoldMedal;
	public int hasSliverMedal;
	public int hasBronzeMedal;

	private string _country = "NOTSET";

	/// <summary>
	/// Listeners hear only real changes.
	/// </summary>
	public string Country
	{
		get { return _country; }
		set
		{
			if (_country == value)
				return;
			_country = value;
			if (onCountryChange != null)
			{
				onCountryChange(value);
			}
		}
	}

	public string ToUserInfo()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["c"] = Country;
		dict["w"] = WeekString;
		dict["g"] = hasGoldMedal;
		dict["s"] = hasSliverMedal;
		dict["b"] = hasBronzeMedal;
		dict["nick"] = playerName;
		return Json.Serialize(dict);
	}

	/// <summary>
	/// Keys missing from the dictionary leave their fields as they are.
	/// </summary>
	public void PopulateFromJson(IDictionary<string, object> dict)
	{
		if (dict.ContainsKey("c"))
			Country = (string)dict["c"];
		if (dict.ContainsKey("w"))
			WeekString = (string)dict["w"];
		if (dict.ContainsKey("g"))
			hasGoldMedal = Convert.ToInt32(dict["g"]);
		if (dict.ContainsKey("s"))
			hasSliverMedal = Convert.ToInt32(dict["s"]);
		if (dict.ContainsKey("b"))
			hasBronzeMedal = Convert.ToInt32(dict["b"]);
		if (dict.ContainsKey("nick"))
			playerName = (string)dict["nick"];
	}
}
