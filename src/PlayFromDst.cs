using UnityEngine;

public class PlayFromDst : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		// The squared distance is compared against 26, so this fires within about 5.1 units (√26 ≈
		// 5.099).
		if ((transform.position - T_Core.MyShip.transform.position).sqrMagnitude < 26f)
		{
			transform.GetChild(0).gameObject.SetActive(true);
			// Only this component is destroyed, so the child is switched on once and never
			// re-checked.
			Destroy(this);
		}
	}
}
