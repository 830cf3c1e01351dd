using System.Collections;
using UnityEngine;

/// <summary>
/// The guard and his dog chasing the runner. They keep farDistance behind him and come up to
/// nearDistance while he stumbles (or during the intro); once back far they hide.
/// </summary>
public class FollowingGuard : MonoBehaviour
{
	public delegate void OnCatchPlayerDelegate(string currentCharacterCaught, float catchUpTime, float waitTime);

	static FollowingGuard instance;

	public Transform[] enemies;
	public float nearDistance = 15f;
	public float farDistance = 80f;
	public float catchUpSpeed = 60f;
	public float introCatchUpTime = 3f;
	public float catchUpTime = 0.5f;
	public float waitTime = 1.5f;
	public AudioClipInfo proximityLoop = new AudioClipInfo { loop = true };
	[HideInInspector]
	public bool isShowing;

	public OnCatchPlayerDelegate OnCatchPlayer;

	Character character;
	float distance;
	float catchUpEnd;

	public static FollowingGuard Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<FollowingGuard>();
			}
			return instance;
		}
	}

	public void Initialize()
	{
		character = Character.Instance;
		distance = farDistance;
	}

	public void ShowEnemies(bool show)
	{
		isShowing = show;
		foreach (Transform enemy in enemies)
		{
			enemy.gameObject.SetActive(show);
		}
	}

	/// <summary>The run starts with the guard close behind, falling back after a while.</summary>
	public void PlayIntro()
	{
		distance = nearDistance;
		catchUpEnd = Time.time + introCatchUpTime;
		SoundManager.Instance.PlayAudioClip(proximityLoop);
	}

	public void Restart(bool show)
	{
		StopAllCoroutines();
		ResetModelRootPosition();
		distance = farDistance;
		catchUpEnd = 0f;
		ShowEnemies(show);
	}

	public void ResetCatchUp()
	{
		catchUpEnd = 0f;
	}

	public void MuteProximityLoop()
	{
		SoundManager.Instance.StopAudioClip(proximityLoop);
	}

	public void ResetModelRootPosition()
	{
		foreach (Transform enemy in enemies)
		{
			enemy.localPosition = Vector3.zero;
		}
	}

	void Update()
	{
		bool close = character.IsStumbling || Time.time < catchUpEnd;
		distance = Mathf.MoveTowards(distance, close ? nearDistance : farDistance, catchUpSpeed * Time.deltaTime);
		if (close && !isShowing)
		{
			ShowEnemies(true);
			SoundManager.Instance.PlayAudioClip(proximityLoop);
		}
		else if (!close && isShowing && distance >= farDistance)
		{
			ShowEnemies(false);
			MuteProximityLoop();
		}
		Vector3 pos = transform.position;
		transform.position = new Vector3(pos.x, pos.y, character.z - distance);
	}

	/// <summary>The guard runs up to the fallen runner (xOffset to the side of his lane) and grabs him.</summary>
	public void CatchPlayer(float xOffset)
	{
		StartCoroutine(CatchSequence(xOffset));
	}

	IEnumerator CatchSequence(float xOffset)
	{
		yield return MoveModels(new Vector3(xOffset, 0f, distance - 2f), catchUpTime);
		if (OnCatchPlayer != null)
		{
			OnCatchPlayer(Characters.characterOrder[GameDataInfo.Instance.currentCharacter].ToString(), catchUpTime, waitTime);
		}
	}

	/// <summary>The runner hit a train: the guard comes up to the train and stops.</summary>
	public void HitByTrainSequence()
	{
		StartCoroutine(MoveModels(new Vector3(0f, 0f, distance - nearDistance), catchUpTime));
	}

	/// <summary>The runner fell into the water: the guard stops at the bank.</summary>
	public void FallIntoWater()
	{
		StartCoroutine(MoveModels(new Vector3(0f, 0f, distance - 2f * nearDistance), catchUpTime));
	}

	IEnumerator MoveModels(Vector3 to, float time)
	{
		Vector3 from = enemies[0].localPosition;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			foreach (Transform enemy in enemies)
			{
				enemy.localPosition = Vector3.Lerp(from, to, t / time);
			}
			yield return null;
		}
		foreach (Transform enemy in enemies)
		{
			enemy.localPosition = to;
		}
	}
}
