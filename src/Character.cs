using System.Collections;
using UnityEngine;

/// <summary>
/// The runner. Moves through the CharacterController on the same GameObject and reports the
/// obstacles it meets.
/// </summary>
public class Character : BasePlayer
{
	public delegate void OnStumbleDelegate(StumbleType stumbleType, StumbleHorizontalHit horizontalHit, StumbleVerticalHit verticalHit, string colliderName);
	public delegate void OnCriticalHitDelegate(CriticalHitType type);

	static Character instance;

	/// <summary>A second stumble within this many seconds is caught by the guard.</summary>
	public float stumbleDuration = 4f;
	[HideInInspector]
	public float sameLaneTimeStamp;
	[HideInInspector]
	public CharacterController characterController;

	public event OnStumbleDelegate OnStumble;
	public event OnCriticalHitDelegate OnCriticalHit;

	CharacterModel model;
	PickupParticles pickupParticles;
	float stumbleEnd;

	public static Character Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<Character>();
			}
			return instance;
		}
	}

	public CharacterModel characterModel
	{
		get
		{
			if (model == null)
			{
				model = GetComponentInChildren<CharacterModel>();
			}
			return model;
		}
	}

	public PickupParticles CharacterPickupParticleSystem
	{
		get
		{
			if (pickupParticles == null)
			{
				pickupParticles = GetComponentInChildren<PickupParticles>();
			}
			return pickupParticles;
		}
	}

	public bool IsStumbling
	{
		get { return Time.time < stumbleEnd; }
	}

	public void Initialize()
	{
		characterController = GetComponent<CharacterController>();
		speed.owner = transform;
	}

	public void Restart()
	{
		ResetMotion();
		StopStumble();
		sameLaneTimeStamp = Time.time;
	}

	public void Move(float dz)
	{
		characterController.Move(Step(dz));
	}

	public void MoveWithGravity()
	{
		Move(0f);
	}

	/// <summary>Flying: forward by dz, toward the lane, and toward height y above the ground.</summary>
	public void MoveAtHeight(float dz, float y)
	{
		Vector3 pos = transform.position;
		verticalSpeed = 0f;
		transform.position = new Vector3(Mathf.MoveTowards(pos.x, GetTrackX(), laneChangeSpeed * Time.deltaTime), Mathf.MoveTowards(pos.y, groundY + y, gravity * Time.deltaTime), pos.z + dz);
	}

	public void StopStumble()
	{
		stumbleEnd = 0f;
	}

	/// <summary>
	/// The obstacle's name says what it is: "water" drowns the runner; "stumble", "low" or
	/// "side" trips him (a trip while still stumbling is left to the listeners); any other
	/// obstacle is a head-on crash.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		string obstacle = other.name.ToLowerInvariant();
		if (obstacle.Contains("water"))
		{
			RaiseCriticalHit(CriticalHitType.FallIntoWater);
		}
		else if (obstacle.Contains("stumble") || obstacle.Contains("low") || obstacle.Contains("side"))
		{
			StumbleType type = obstacle.Contains("side") ? StumbleType.Side : obstacle.Contains("low") ? StumbleType.Low : StumbleType.Normal;
			float dx = other.transform.position.x - x;
			StumbleHorizontalHit horizontal = dx < -1f ? StumbleHorizontalHit.Left : dx > 1f ? StumbleHorizontalHit.Right : StumbleHorizontalHit.Center;
			StumbleVerticalHit vertical = type == StumbleType.Low ? StumbleVerticalHit.Lower : StumbleVerticalHit.Middle;
			if (OnStumble != null)
			{
				OnStumble(type, horizontal, vertical, other.name);
			}
			stumbleEnd = Time.time + stumbleDuration;
		}
		else
		{
			RaiseCriticalHit(CriticalHitType.Impact);
		}
	}

	void RaiseCriticalHit(CriticalHitType type)
	{
		if (OnCriticalHit != null)
		{
			OnCriticalHit(type);
		}
	}

	public void SetBackToCheckPoint(float zoomTime)
	{
		StartCoroutine(BackToCheckPoint(zoomTime));
	}

	/// <summary>
	/// Glides back to the last checkpoint on the middle lane over zoomTime, then runs again from
	/// the minimum speed.
	/// </summary>
	IEnumerator BackToCheckPoint(float zoomTime)
	{
		StopStumble();
		Vector3 from = transform.position;
		lane = middleLane;
		Vector3 to = new Vector3(GetTrackX(), groundY, Track.Instance.GetCheckPoint(z));
		for (float t = 0f; t < zoomTime; t += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(from, to, t / zoomTime);
			yield return null;
		}
		transform.position = to;
		verticalSpeed = 0f;
		speed.currentSpeed = speed.speed.min;
		Game.Instance.ChangeState(Game.Instance.Running);
	}
}
