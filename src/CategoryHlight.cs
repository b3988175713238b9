/*
 * Pulses a blue tint on a UI Image while aligntdTo is active and makes it fully transparent
 * otherwise.
 */
using UnityEngine;

public class CategoryHlight : MonoBehaviour {
	public GameObject aligntdTo;
	UnityEngine.UI.Image myself;
	float timer;
	void Start()
	{
        myself = gameObject.GetComponent<UnityEngine.UI.Image>();
    }

	void OnEnable()
	{
		// The random start offsets the pulse phase on each enable.
		timer = Random.Range(2f, 3.3f);
	}

	void Update () {
		if (aligntdTo.activeSelf)
		{
			timer+=Time.deltaTime;
			if (timer>6.28318531f){timer-=6.28318531f;}
            // cos above 0.5 gives a positive alpha, so the tint shows for about a third of each 2π
            // cycle.
            float alpha = (H_math.RADcos(timer) - 0.5f) * 2f;
            if (alpha < 0)
            {
                alpha = 0f;
            }
            myself.color = new Color(0f, 0.27f, 1.1f, alpha);
        } else
        {
            myself.color = Color.white * 0f;
        }
	}

}
