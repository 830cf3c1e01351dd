using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows queued slide-in messages one at a time, each for showSeconds of real time, so they also
/// pass while the game is paused.
/// </summary>
public class UISliderInController : MonoBehaviour
{
	public enum SlideInType
	{
		TopRunTip,
		Unlock
	}

	public class SlideIn
	{
		public SlideInType type;
		public string message;

		public SlideIn(SlideInType type, string message)
		{
			this.type = type;
			this.message = message;
		}
	}

	public static UISliderInController Instance { get; private set; }

	[SerializeField]
	private UILabel messageLabel;
	[SerializeField]
	private float showSeconds = 3f;

	private readonly Queue<SlideIn> slideIns = new Queue<SlideIn>();
	private float hideTime;

	void Awake()
	{
		Instance = this;
		messageLabel.gameObject.SetActive(false);
	}

	public void QueueSlideIn(SlideIn slideIn)
	{
		slideIns.Enqueue(slideIn);
	}

	void Update()
	{
		if (messageLabel.gameObject.activeSelf)
		{
			if (Time.realtimeSinceStartup < hideTime)
			{
				return;
			}
			messageLabel.gameObject.SetActive(false);
		}
		if (slideIns.Count > 0)
		{
			messageLabel.text = slideIns.Dequeue().message;
			messageLabel.gameObject.SetActive(true);
			hideTime = Time.realtimeSinceStartup + showSeconds;
		}
	}
}
