using System;
using UnityEngine;

/// <summary>
/// What the runner and the race ghosts share: three lanes, jumping, rolling and the speed.
/// </summary>
public abstract class BasePlayer : MonoBehaviour
{
	public enum CriticalHitType { None, Impact, FallIntoWater }
	public enum StumbleType { Normal, Side, Low }
	public enum StumbleHorizontalHit { Left, Center, Right }
	public enum StumbleVerticalHit { Upper, Middle, Lower }

	[Serializable]
	public class MinMax
	{
		public float min;
		public float max;
	}

	/// <summary>
	/// The level speed grows with the distance run, from speed.min at the start to speed.max at
	/// rampDistance; the current speed climbs back toward it, e.g. after a stumble.
	/// </summary>
	[Serializable]
	public class Speed
	{
		public MinMax speed = new MinMax { min = 110f, max = 220f };
		public float rampDistance = 40000f;
		public float acceleration = 40f;
		[HideInInspector]
		public float currentSpeed;
		[HideInInspector]
		public float currentLevelSpeed;
		[NonSerialized]
		public Transform owner;

		public void Restart()
		{
			currentSpeed = currentLevelSpeed = speed.min;
		}

		public void OnUpdate()
		{
			currentLevelSpeed = Mathf.Lerp(speed.min, speed.max, owner.position.z / rampDistance);
			currentSpeed = Mathf.Clamp(Mathf.MoveTowards(currentSpeed, currentLevelSpeed, acceleration * Time.deltaTime), speed.min, speed.max);
		}
	}

	public const int middleLane = 1;

	public Speed speed = new Speed();
	public float laneChangeSpeed = 150f;
	public float jumpHeight = 18f;
	public float gravity = 400f;
	public float groundY = 0f;
	[HideInInspector]
	public int lane = middleLane;

	protected float verticalSpeed;

	public float x
	{
		get { return transform.position.x; }
	}

	public float z
	{
		get { return transform.position.z; }
	}

	public bool IsGrounded
	{
		get { return transform.position.y <= groundY; }
	}

	public float GetTrackX()
	{
		return Track.Instance.GetTrackPosX(lane);
	}

	/// <summary>
	/// Puts the player back on the middle lane at the start, standing.
	/// </summary>
	protected void ResetMotion()
	{
		lane = middleLane;
		verticalSpeed = 0f;
		speed.owner = transform;
		speed.Restart();
		transform.position = new Vector3(GetTrackX(), groundY, 0f);
	}

	/// <summary>Lanes run 0 to 2; a step past the edge keeps the lane.</summary>
	public void ChangeLane(int dir)
	{
		lane = Mathf.Clamp(lane + dir, 0, 2);
	}

	public void Jump()
	{
		if (IsGrounded)
		{
			verticalSpeed = Mathf.Sqrt(2f * gravity * jumpHeight);
		}
	}

	/// <summary>Rolling in the air pulls the player down at once.</summary>
	public void Roll()
	{
		if (!IsGrounded)
		{
			verticalSpeed = -Mathf.Sqrt(2f * gravity * jumpHeight);
		}
	}

	/// <summary>
	/// This frame's move: forward by dz, sideways toward the lane, up or down under gravity, never
	/// below the ground.
	/// </summary>
	protected Vector3 Step(float dz)
	{
		Vector3 pos = transform.position;
		verticalSpeed -= gravity * Time.deltaTime;
		float y = Mathf.Max(pos.y + verticalSpeed * Time.deltaTime, groundY);
		if (y <= groundY)
		{
			verticalSpeed = 0f;
		}
		float newX = Mathf.MoveTowards(pos.x, GetTrackX(), laneChangeSpeed * Time.deltaTime);
		return new Vector3(newX - pos.x, y - pos.y, dz);
	}
}
