/*
 * Relays activation and deactivation to the components subscribed to its two delegates. Activate
 * and Deactivate invoke all subscribers in subscription order.
 */
using UnityEngine;

public class TrackObject : MonoBehaviour
{
        public delegate void OnActivateDelegate();
        public OnActivateDelegate OnActivate;
        
        public delegate void OnDeactivateDelegate();
        public OnDeactivateDelegate OnDeactivate;

        public void Activate()
        {
                // Skipping the call when nothing has subscribed avoids a null-delegate exception.
                if (OnActivate != null)
                {
                        OnActivate();
                }
        }

        public void Deactivate()
        {
                if (OnDeactivate != null)
                {
                        OnDeactivate();
                }
        }
}
