/*
 * Sweeps this object back and forth along x between two track positions while its TrackObject is
 * active. Activation builds a looping curve and starts the Move coroutine. Deactivation, also run
 * once from Awake, stops every coroutine on this component.
 */
using UnityEngine;
using System.Collections;

public class MoveRecycle : MonoBehaviour
{
        [SerializeField]
        int begin;
        [SerializeField]
        int end;
        [SerializeField]
        float duration = 1f;
        AnimationCurve curve;
        bool moving;

        public void Awake()
        {
                TrackObject trackObject = GetComponent<TrackObject>() ?? gameObject.AddComponent<TrackObject>();
                trackObject.OnActivate += OnActivate;
                trackObject.OnDeactivate += OnDeactivate;
                
                OnDeactivate();
        }

        public void OnActivate()
        {
                // The curve is built on first activation and then reused, so later changes to
                // begin, end or duration have no effect.
                if (curve == null)
                {
                        curve = new AnimationCurve();
                        curve.AddKey(0, Track.Instance.GetTrackPosX(begin));
                        curve.AddKey(duration / 2, Track.Instance.GetTrackPosX(end));
                        curve.AddKey(duration, Track.Instance.GetTrackPosX(begin));
                }

                StartCoroutine(Move());
        }

        public void OnDeactivate()
        {
                StopAllCoroutines();
        }

        IEnumerator Move()
        {
                moving = true;
                float time = 0;
                Vector3 pos = transform.position;

                while (moving)
                {
                        time += Time.deltaTime;
                        // Wraps time into [0, duration): with duration 1, a time of 1.2 becomes
                        // 0.2, restarting the begin-end-begin cycle.
                        time = Mathf.Repeat(time, duration);
                        pos.x = curve.Evaluate(time);
                        transform.position = pos;
                        yield return null;
                }

                moving = false;
        }
}
