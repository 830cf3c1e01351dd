/*
 * Shows this object's Renderer only while its TrackObject is active. Awake hides it at once, so it
 * stays invisible until the first activation. A Renderer must be on the same object.
 */
using UnityEngine;

public class RendererActivator : MonoBehaviour
{
        public void Awake()
        {
                TrackObject trackObject = GetComponent<TrackObject>() ?? gameObject.AddComponent<TrackObject>();
                trackObject.OnActivate += OnActivate;
                trackObject.OnDeactivate += OnDeactivate;
                
                OnDeactivate();
        }

        public void OnActivate()
        {
                this.GetComponent<Renderer>().enabled = true;
        }

        public void OnDeactivate()
        {
                this.GetComponent<Renderer>().enabled = false;
        }
}
