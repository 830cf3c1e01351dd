using System.Collections.Generic;

/// <summary>
/// Keeps what is sounding: the music loop, whether the background music plays, and the loops
/// started and not yet stopped.
/// </summary>
public class SoundManager
{
	public static readonly SoundManager Instance = new SoundManager();

	public LoopType loopState;
	public bool backgroundOn = true;
	public readonly List<AudioClipInfo> playing = new List<AudioClipInfo>();

	public void SetLoopState(LoopType type)
	{
		loopState = type;
	}

	public void BackgroundSoundChange(bool on)
	{
		backgroundOn = on;
	}

	public void PlayAudioClip(AudioClipInfo info)
	{
		if (info != null && info.loop && !playing.Contains(info))
		{
			playing.Add(info);
		}
	}

	public void StopAudioClip(AudioClipInfo info)
	{
		playing.Remove(info);
	}
}
