/*
 * Caches the Button on its GameObject when it wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Escape_key : MonoBehaviour {
    public GameObject[] CheckItOver;

    Button it;
	void Awake () {
        it = GetComponent<Button>();

	}
	
	void Update () {
	}
}
