using System.Collections;
using UnityEngine;

/// <summary>
/// A state of the runner (running, flying, spring jumping). Game steps the Begin routine once a
/// frame and hands it the player's input.
/// </summary>
public abstract class CharacterState : MonoBehaviour
{
	public abstract IEnumerator Begin();

	/// <summary>Left and right change lane in every state.</summary>
	public virtual void HandleSwipe(SwipeDir swipeDir)
	{
		if (swipeDir == SwipeDir.Left)
		{
			Character.Instance.ChangeLane(-1);
		}
		else if (swipeDir == SwipeDir.Right)
		{
			Character.Instance.ChangeLane(1);
		}
	}

	/// <summary>Only running uses the double tap; the other states ignore it.</summary>
	public virtual void HandleDoubleTap()
	{
	}

	/// <summary>The flying states pass over obstacles, so by default a hit does nothing.</summary>
	public virtual void HandleCriticalHit(bool isNotWater)
	{
	}
}
