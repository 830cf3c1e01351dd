using UnityEngine;

/// <summary>A sound as set in the inspector: the clip, its volume and whether it loops.</summary>
[System.Serializable]
public class AudioClipInfo
{
	public AudioClip clip;
	public float volume = 1f;
	public bool loop;
}
