using UnityEngine;

/// <summary>
/// The race being run: its length and index, and the player's own recording (data), whose time
/// is the finish time in milliseconds.
/// </summary>
public class Record
{
	public static readonly Record Instance = new Record();

	/// <summary>Race length in track units (distancePerMeter units a meter).</summary>
	public float raceLength = 4000f;
	public int CurrentRaceIndex = 1;
	public readonly SingleRaceHandleData data = new SingleRaceHandleData();

	/// <summary>The Parse class holding the records of this race.</summary>
	public string RankTag
	{
		get { return "Race" + CurrentRaceIndex; }
	}

	public float RaceTime
	{
		get { return data.time * 0.001f; }
		set { data.time = Mathf.RoundToInt(value * 1000f); }
	}

	/// <summary>Starts a new recording with the player's character and theme.</summary>
	public void Restart()
	{
		data.Init();
		data.time = 0;
		data.character = GameDataInfo.Instance.currentCharacter;
		data.themeId = GameDataInfo.Instance.currentThemeIndex;
	}

	public void AddHandle(float time, SingleRaceHandleData.Type type)
	{
		data.AddNode(time, type);
	}
}
