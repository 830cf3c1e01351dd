using UnityEngine;

public class GuardSwitchLane : MonoBehaviour {
    public GameObject character;
    public float guardXSmoothTime = 1.0f;
    // Use this for initialization
    void Start()
    {

    }
	
	// Update is called once per frame
	void Update () 
    {
        var characterP = character.transform.position;
        // X and y snap to the character every frame, and only z stays the guard's own.
        this.gameObject.transform.position = new Vector3(characterP.x,characterP.y,this.gameObject.transform.position.z);
	}
}
