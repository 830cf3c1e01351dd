/*
 * Shows a pre-play countdown. BegainCountDown sets the start value and enables the component.
 * Update lowers the value by real time while the game has focus and pulses the number. At zero it
 * calls TriggerPause(false) and disables itself, which hides both labels.
 */
using UnityEngine;

public class CountDownIngame : MonoBehaviour 
{
	[SerializeField]
	private UILabel numLbl;

	[SerializeField]
	private UILabel startLbl;

	private float countTime;

	private float startTime;

	private bool countingdown;

	private bool startCount;
	
	private Vector3 _cachedCountdownLabelScale;

	public void BegainCountDown(float time)
	{
		countTime = time;
		countingdown = true;
		startCount = false;
		enabled = true;
	}

	void OnEnable()
	{
		numLbl.enabled = true;
		startLbl.enabled = true;
	}
	
	void OnDisable()
	{
		numLbl.enabled = false;
		startLbl.enabled = false;
		countingdown = startCount = false;
	}
		

	void Update () 
	{
		if(countingdown && UIScreenController.Instance.GameIsFocused)
		{
			// The count runs 1.75 times faster than real time, so a count of 3 lasts about 1.7
			// seconds.
			countTime -= UpdateRealTimeDelta() * 1.75f;

			numLbl.text = Mathf.CeilToInt(countTime).ToString();
			// The unscaled size is cached on the first pass, because the label is rescaled on
			// every pass after that.
			if(_cachedCountdownLabelScale == Vector3.zero)
			{
				_cachedCountdownLabelScale = numLbl.cachedTransform.localScale;
			}
			// The factor is 2 - fraction * 0.5. At 2.9 it is 1.55, so within each whole number the
			// label grows from about 1.5 to 2 times its cached size.
			numLbl.transform.localScale = _cachedCountdownLabelScale * (1 - countTime % 1 * 0.5f + 1f);
			
			if(countTime <= 0)
			{
#region Pause to start
				if(Game.Instance != null)
				{
					Game.Instance.TriggerPause(false);
					Character.Instance.sameLaneTimeStamp = Time.time;
				}
#endregion

				enabled = false;
			}
		}
	}

#region Better delta
	private float m_actualTime;
	private float m_deltaTime;
	
	private float UpdateRealTimeDelta()
	{
		
		if(startCount)
		{
			m_actualTime += ( Time.realtimeSinceStartup - startTime );
			// Truncates the delta to whole milliseconds and carries the rest, so 0.0167 s yields
			// 0.016 and keeps 0.0007.
			m_deltaTime = (int)(m_actualTime * 1000) * 0.001f;
			m_actualTime -= m_deltaTime;
			
			startTime = Time.realtimeSinceStartup;
		}
		else
		{
			// The first call only records the start time and returns 0.
			startTime = Time.realtimeSinceStartup;
			m_actualTime = 0f;
			m_deltaTime = 0f;
			startCount = true;
		}
		
		return m_deltaTime;
	}
#endregion
}
