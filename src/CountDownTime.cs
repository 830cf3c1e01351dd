/*
 * Shows a countdown label for one of three waiting times kept in GameDataInfo, and scales the
 * object in and out along y. StartCount activates the object, stores the timer id and starts the
 * grow animation. Each Update first advances any running animation, then re-reads the wait and,
 * whenever its whole-second value changes, reports it through onRefreshWhenTimeUpdate and rewrites
 * the label. When the wait reaches zero or below, counting stops, the shrink animation starts and
 * onRefreshWhenTimeEnd fires. EndCount stops counting early, and the shared factor field drives
 * whichever animation is running.
 */
using UnityEngine;
using System;

public class CountDownTime : MonoBehaviour
{
	public delegate void OnRefreshWhenTimeEndDelegate();

	public delegate void OnRefreshWhenTimeUpdateDelegate(TimeSpan ts);

    private int _totalSeconds;

    private bool _active;

    [SerializeField]
    private string format; 

    [SerializeField]
    private float duration = 1f;

    [SerializeField]
    private UILabel label;

    private System.TimeSpan timeSpan;

    private int id;

    private bool animateIning;

    private bool animateOuting;

    private float factor;

    [SerializeField]
    private bool willAnimate;

    private Transform curTrans;

    public OnRefreshWhenTimeEndDelegate onRefreshWhenTimeEnd;

    public OnRefreshWhenTimeUpdateDelegate onRefreshWhenTimeUpdate;

    private void Awake()
    {
        _active = false;

        curTrans = base.transform;

        // With willAnimate off, AnimateIn and AnimateOut return at once, so the object stays full
        // size and is never deactivated by the out animation.
        if (willAnimate)
        {
            curTrans.localScale = Vector3.zero;
        }
        else
        {
            curTrans.localScale = Vector3.one;
        }
    }

    public void StartCount(int id)
    {
        // Repeat calls while counting are ignored, so the id can only change after EndCount or
        // after the wait ends.
        if (_active)
			return;
        
		gameObject.SetActive (true);

        _totalSeconds = 0;

        _active = true;

        this.id = id;
        AnimateIn();
    }

    public void EndCount()
    {
        if (!_active)
			return;

        _totalSeconds = 0;

        _active = false;

        AnimateOut();
    }

    private void Update()
    {
        if (animateIning)
        {
            // Example: with duration 1 at 60 fps, factor rises by about 1/60 per frame, so the
            // grow takes about a second. The last step then snaps the scale to exactly one.
            if (factor > 1f)
            {
                animateIning = false;
                curTrans.localScale = Vector3.one;
            }
            else
            {
                factor += Time.deltaTime / duration;

                curTrans.localScale = new Vector3(1, Mathf.Lerp(0f, 1f, factor), 1);
            }
        }

        if (animateOuting)
        {
            if (factor > 1f)
            {
                animateOuting = false;
                curTrans.localScale = Vector3.zero;

                // Only the finished out animation deactivates the object. StartCount reactivates
                // it.
                gameObject.SetActive(false);
            }
            else
            {
                factor += Time.deltaTime / duration;

                curTrans.localScale = new Vector3(1, Mathf.Lerp(1f, 0f, factor), 1);
            }
        }

		if (!_active)
            return;

		// An id of 1 reads SliverWaitingTime, 0 reads CopperWaitingTime, and any other value reads
		// CoppeFreeViewWaitingTime.
		if (id == 1)
			timeSpan = GameDataInfo.Instance.SliverWaitingTime;
		else if (id == 0)
			timeSpan = GameDataInfo.Instance.CopperWaitingTime;
		else
			timeSpan = GameDataInfo.Instance.CoppeFreeViewWaitingTime;

		// Compares truncated seconds, so a 59.9 s and a 59.1 s reading both count as 59 and cause
		// no refresh. An ended wait always goes on, since -0.5 s also truncates to 0.
		if ((int)timeSpan.TotalSeconds==(int)_totalSeconds && timeSpan.Ticks > 0)
			return;

        _totalSeconds = (int)timeSpan.TotalSeconds;


        if (onRefreshWhenTimeUpdate != null)
            onRefreshWhenTimeUpdate(timeSpan);

        // The format receives hours, minutes and seconds as arguments 0 to 2. Whole days are
        // dropped, so 1:05:09 passes 1, 5 and 9.
        if (timeSpan.Ticks > 0)
            label.text = String.Format(format, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        else
        {
            // _active is cleared first, so a later EndCount returns without starting a second
            // shrink.
            _active = false;

            AnimateOut();

            if (onRefreshWhenTimeEnd != null)
                onRefreshWhenTimeEnd();
        }
    }

    private void AnimateIn()
    {
        if (!willAnimate || animateIning)
            return;

        animateIning = true;

        animateOuting = false;

        // Resetting factor starts the new animation from its beginning, wherever the other one
        // stopped.
        factor = 0;

        curTrans.localScale = new Vector3(1, 0f, 1);
    }

    private void AnimateOut()
    {
        if (!willAnimate || animateOuting)
            return;

        animateIning = false;

        animateOuting = true;

        factor = 0;
    }
}
