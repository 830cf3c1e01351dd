/*
 * Shows or hides the object's mesh renderer and toggles this component along with it, doing
 * nothing when no renderer was found.
 */
using UnityEngine;

public class Glow : MonoBehaviour {
	public MeshRenderer meshRenderer;
	
	public void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();        
    }
    
    public void SetVisible(bool visible)
    {
        if (meshRenderer != null)
        {
			meshRenderer.enabled = visible;
            this.enabled = visible;
        }        
    }
}
