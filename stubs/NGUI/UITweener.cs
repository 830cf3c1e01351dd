// Stand-in for NGUI (third-party UI kit): UITweener, the timing base of TweenRotation; only the members the game calls.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		PingPong,
	}

	public Style style = Style.Once;
	/// <summary>Seconds from start to end.</summary>
	public float duration = 1f;

	float mFactor = 0f;
	float mAmountPerDelta = 1f;

	float amountPerDelta
	{
		get { return duration > 0f ? 1f / duration : 1000f; }
	}

	public void PlayForward()
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		enabled = true;
		Update();
	}

	/// <summary>Halts the tween where it is.</summary>
	public void Stop()
	{
		enabled = false;
	}

	void Update()
	{
		mFactor += mAmountPerDelta * Time.deltaTime;
		if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}
		if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;
		}
		else
		{
			OnUpdate(mFactor);
		}
	}

	/// <summary>Applies the tween at factor 0 (from) to 1 (to).</summary>
	protected abstract void OnUpdate(float factor);
}
