/*
 * Toggles every Renderer on this object and its children along with its TrackObject's active
 * state, starting hidden. The renderer set is cached once in Awake, so renderers added later are
 * not toggled.
 */
using UnityEngine;

public class TrainRendererActivator : MonoBehaviour
{
        Renderer[] renderers;

        public void Awake()
        {
                TrackObject trackObject = GetComponent<TrackObject>() ?? gameObject.AddComponent<TrackObject>();
                trackObject.OnActivate += OnActivate;
                trackObject.OnDeactivate += OnDeactivate;

                // Filled before the OnDeactivate call below, which needs the array to exist.
                renderers = GetComponentsInChildren<Renderer>();
                OnDeactivate();
        }

        public void OnActivate()
        {
                foreach (Renderer renderer in renderers)
                {
                        // Cached renderers destroyed since Awake compare equal to null and are
                        // skipped.
                        if (renderer != null)
                        {
                                renderer.enabled = true;
                        }
                }
        }

        public void OnDeactivate()
        {
                foreach (Renderer renderer in renderers)
                {
                        if (renderer != null)
                        {
                                renderer.enabled = false;
                        }
                }
        }
}
