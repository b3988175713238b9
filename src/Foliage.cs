/*
 * Destroys this component on Awake, so it never runs.
 */
using UnityEngine;

public class Foliage : MonoBehaviour 
{
	public float WindPower0to1 = 0.2f;
	void Awake(){Destroy(this);}
}
