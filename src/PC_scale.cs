/*
 * Removes only this component on Awake, leaving its GameObject in place.
 */
using UnityEngine;

public class PC_scale : MonoBehaviour {
	public float ScaleTo;
	void Awake () {
		Destroy(this);
	}
}
