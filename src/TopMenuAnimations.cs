/*
 * Plays idle clips on a plain Animation through a coroutine stepped by hand instead of
 * StartCoroutine. StartPlayIdleRummagesAnimation adds the clips and takes the first step, and
 * Update takes one step per frame. StopPlayIdleRummagesAnimation ends the loop, after which the
 * clips are removed and the component disables itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the idle clips one after another in random order, never repeating the clip that just
/// played unless it is the only one.
/// </summary>
public class TopMenuAnimations : MonoBehaviour 
{
	private AnimationClip selectClip;
	public Animation Self;

	public List<AnimationClip> idelRummages = new List<AnimationClip>();
	private IEnumerator animationRoutine;
	private float animationTime;

	private int selectIndex = -1;

	private bool isPlay;

	public void StartPlayIdleRummagesAnimation()
	{
		enabled = true;

		// Falls back to the rendered character's Animation when none is assigned.
		if (Self == null)
		{
			Self = CharacterRendering.Instance.characterAnimation;					
		}
		
		selectClip = null;

		isPlay = true;

		for (int i = idelRummages.Count - 1; i >= 0; i--)
		{
			// Each clip is registered under its own name, which Play later uses to start it.
			Self.AddClip(idelRummages[i], idelRummages[i].name);
		}
		
		animationRoutine = Play();
		// The first step runs up to the first yield, so a clip starts at once rather than on the
		// next Update.
		animationRoutine.MoveNext();	
	}

	private IEnumerator Play()
	{
		List<AnimationClip> possibleClip = null;

		while(isPlay)
		{
			possibleClip = idelRummages.FindAll(Compare);

			// Integer Random.Range excludes its upper bound, so any index of the filtered list can
			// be picked.
			selectClip = possibleClip[UnityEngine.Random.Range(0, possibleClip.Count)];
			selectIndex = idelRummages.IndexOf(selectClip);

			Self.Play(selectClip.name);		
			
			animationTime = selectClip.length;
			while(animationTime > 0)
			{
				// Waits one clip length in scaled frame time. Zeroing animationTime on stop ends
				// the wait at the next step.
				animationTime -= Time.deltaTime;

				yield return null;
			}
		}

		yield return null;

		selectClip = null;
		animationRoutine = null;

		Clear();

		enabled = false;
	}

	public void StopPlayIdleRummagesAnimation()
	{
		isPlay = false;
		animationTime = 0;
	}

	private void Clear()
	{
		for (int i = idelRummages.Count - 1; i >= 0; i--)
		{
			foreach (AnimationState clip in Self)
			{
				// A clip is removed only while the Animation still holds it.
				if (clip.clip == idelRummages[i])
				{
					Self.RemoveClip(idelRummages[i]);	
				}
			}
		}		
	}


	void Update ()
	{
		if (animationRoutine == null)
		{
			return;
		}

		animationRoutine.MoveNext();
	}

	private bool Compare(AnimationClip clip)
	{
		return clip != selectClip || idelRummages.Count == 1;
	}
}
