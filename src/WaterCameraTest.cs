using UnityEngine;

/// <summary>
/// Both methods are empty, so this component has no effect at runtime.
/// </summary>
public class WaterCameraTest : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	}

    void Update()
    {
        
    }
}
