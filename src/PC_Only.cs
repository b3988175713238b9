/*
 * Destroys its own GameObject on Awake, so it does not remain in the scene.
 */
using UnityEngine;

public class PC_Only : MonoBehaviour {
	void Awake () {
		Destroy(gameObject);
	}
}
