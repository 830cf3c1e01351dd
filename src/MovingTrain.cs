using UnityEngine;

/// <summary>
/// A train driving toward the runner while he runs. After a crash the auto pilot keeps the trains
/// going until the track restarts.
/// </summary>
public class MovingTrain : MonoBehaviour
{
	static bool autoPilot;

	public float speed = 40f;

	public static void ActivateAutoPilot()
	{
		autoPilot = true;
	}

	public static void DeactivateAutoPilot()
	{
		autoPilot = false;
	}

	void Update()
	{
		if (autoPilot || Game.Instance.CharacterState != null)
		{
			transform.position += Vector3.back * speed * Time.deltaTime;
		}
	}
}
