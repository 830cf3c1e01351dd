/*
 * Randomly mirrors the horizontal layout of this object's children each time its TrackObject
 * activates. Children are cached once in Awake, and each activation either negates every child's
 * local x or leaves it, compounding from the current layout.
 */
using UnityEngine;

public class Mirror : MonoBehaviour {

        Transform[] children;
        TrackObject trackObject;

        void Awake()
        {
                trackObject = GetComponent<TrackObject>() ?? gameObject.AddComponent<TrackObject>();
                trackObject.OnActivate += OnActivate;

                children = new Transform[transform.childCount];

                for (int i = 0; i < transform.childCount; ++i)
                {
                        children[i] = transform.GetChild(i);
                }
        }

        public void OnActivate()
        {
                // Integer Range excludes the upper bound, so this gives 0 or 1, mapped to -1 or 1.
                int dir = Random.Range(0, 2) * 2 - 1;
                
                for (int i = 0; i < children.Length; ++i)
                {
                        Vector3 pos = children[i].localPosition;
                        pos.x *= dir;
                        children[i].localPosition = pos;
                }
        }
}
