using UnityEngine;

/// <summary>
/// Lays the track pieces around the runner. Piece i sits at z = i * pieceLength, repeated every
/// pieces.Length * pieceLength, in the copy that has not yet fallen behind the runner; the pieces
/// within layAhead are activated and the others deactivated. Going back (a checkpoint) works the
/// same way.
/// </summary>
public class Track : MonoBehaviour
{
	static Track instance;

	public Transform[] pieces;
	public float pieceLength = 400f;
	public float layAhead = 800f;
	public float keepBehind = 40f;
	public float laneWidth = 20f;
	public float tutorialLength = 2400f;
	public float checkpointDistance = 800f;

	bool[] laid;

	public static Track Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<Track>();
			}
			return instance;
		}
	}

	/// <summary>The track is the tutorial until the player has run it to its end once.</summary>
	public bool IsRunningOnTutorialTrack
	{
		get { return !GameDataInfo.Instance.tutorialCompleted; }
	}

	/// <summary>Lane 1 is the middle; lanes 0 and 2 lie laneWidth to its left and right.</summary>
	public float GetTrackPosX(int lane)
	{
		return (lane - BasePlayer.middleLane) * laneWidth;
	}

	/// <summary>The last checkpoint at or behind z.</summary>
	public float GetCheckPoint(float z)
	{
		return Mathf.Floor(z / checkpointDistance) * checkpointDistance;
	}

	public void Restart()
	{
		DeactivateTrackPieces();
		MovingTrain.DeactivateAutoPilot();
	}

	public void DeactivateTrackPieces()
	{
		if (laid == null)
		{
			laid = new bool[pieces.Length];
		}
		for (int i = 0; i < pieces.Length; i++)
		{
			SetLaid(i, false);
		}
	}

	public void LayTrackPieces(float z)
	{
		float loop = pieces.Length * pieceLength;
		for (int i = 0; i < pieces.Length; i++)
		{
			float start = i * pieceLength;
			start += (Mathf.Floor((z - keepBehind - pieceLength - start) / loop) + 1f) * loop;
			Vector3 pos = pieces[i].localPosition;
			if (pos.z != start)
			{
				SetLaid(i, false);
				pieces[i].localPosition = new Vector3(pos.x, pos.y, start);
			}
			SetLaid(i, start < z + layAhead);
		}
	}

	/// <summary>
	/// A race lays the same pieces; the random choices of the pieces (e.g. Mirror) are seeded by
	/// the race when it starts, so every run of one race looks the same.
	/// </summary>
	public void LayRacePieces(int index, float z)
	{
		if (System.Array.IndexOf(laid, true) < 0)
		{
			Random.InitState(index);
		}
		LayTrackPieces(z);
	}

	void SetLaid(int i, bool on)
	{
		if (laid[i] == on)
		{
			return;
		}
		laid[i] = on;
		foreach (TrackObject trackObject in pieces[i].GetComponentsInChildren<TrackObject>())
		{
			if (on)
			{
				trackObject.Activate();
			}
			else
			{
				trackObject.Deactivate();
			}
		}
	}
}
