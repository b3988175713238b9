using UnityEngine;

public class Position_fallow : MonoBehaviour {

    public Transform align_to;
	// Use this for initialization
	void Start () 
    {}
	
	// Update is called once per frame
	void LateUpdate ()
    {
        // This runs in LateUpdate so it copies the target after the target has moved in Update.
        // align_to must be assigned.
        transform.position = align_to.position;
	}
}
