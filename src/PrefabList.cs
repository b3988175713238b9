/*
 * On Awake overwrites slots 121 to 123 with prefabs loaded by name from Resources, so prefabs
 * needs at least 124 entries.
 */
using UnityEngine;

public class PrefabList : MonoBehaviour {
	public GameObject[]prefabs;
	void Awake ()
	{
		prefabs[121]=Resources.Load("Town1",typeof(GameObject)) as GameObject;
		prefabs[122]=Resources.Load("Town2",typeof(GameObject)) as GameObject;
		prefabs[123]=Resources.Load("BLACK_DRAGON_PBR",typeof(GameObject)) as GameObject;
			
	}
}
