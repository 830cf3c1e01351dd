// Stand-in for NGUI (third-party UI kit): SpringPosition, springs an object's local position to a target over frames; only the members the game calls.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	/// <summary>Called once when the target is reached.</summary>
	public OnFinished onFinished;

	float mThreshold = 0f;

	void Update()
	{
		if (mThreshold == 0f)
		{
			mThreshold = (target - transform.localPosition).sqrMagnitude * 0.00001f;
		}
		transform.localPosition = Vector3.Lerp(transform.localPosition, target, SpringLerp(strength, Time.deltaTime));
		if (mThreshold >= (target - transform.localPosition).sqrMagnitude)
		{
			transform.localPosition = target;
			enabled = false;
			if (onFinished != null)
			{
				onFinished();
			}
		}
	}

	/// <summary>NGUI's framerate-independent spring: a lerp of strength/1000 per millisecond.</summary>
	static float SpringLerp(float strength, float deltaTime)
	{
		int ms = Mathf.RoundToInt(Mathf.Min(deltaTime, 1f) * 1000f);
		return 1f - Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
	}

	/// <summary>Starts (or retargets) the spring on go; the caller sets onFinished on the result.</summary>
	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPosition>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		if (!sp.enabled)
		{
			sp.mThreshold = 0f;
			sp.enabled = true;
		}
		return sp;
	}
}
