using UnityEngine;

/// <summary>
/// A race ghost replaying a recorded run (data). It keeps the recorded pace, so it crosses
/// Record.raceLength at its recorded time; node times count from the race start
/// (gameManager.startTime), like the player's own recording. Speed nodes and halos need no
/// replay, since the pace already holds them.
/// </summary>
public class RacePlayer : BasePlayer
{
	public SingleRaceHandleData data;

	float runStart;
	float pace;
	int next;

	/// <summary>A ghost waits still until the race starts it.</summary>
	void Awake()
	{
		enabled = false;
	}

	/// <summary>Starts the replay now, from the start line.</summary>
	public void Restart()
	{
		ResetMotion();
		next = 0;
		float raceStart = Game.Instance.gameManager.startTime;
		runStart = Time.time;
		pace = Record.Instance.raceLength / (data.time * 0.001f - (runStart - raceStart));
		enabled = true;
	}

	void Update()
	{
		float time = Time.time - Game.Instance.gameManager.startTime;
		while (next < data.nodes.Count && data.nodes[next].time <= time)
		{
			Apply(data.nodes[next++].type);
		}
		Vector3 move = Step(0f);
		Vector3 pos = transform.position + move;
		pos.z = Mathf.Min((Time.time - runStart) * pace, Record.Instance.raceLength);
		transform.position = pos;
	}

	void Apply(SingleRaceHandleData.Type type)
	{
		switch (type)
		{
			case SingleRaceHandleData.Type.SwipeLeft:
				ChangeLane(-1);
				break;
			case SingleRaceHandleData.Type.SwipeRight:
				ChangeLane(1);
				break;
			case SingleRaceHandleData.Type.SwipeUp:
				Jump();
				break;
			case SingleRaceHandleData.Type.SwipeDown:
				Roll();
				break;
		}
	}
}
