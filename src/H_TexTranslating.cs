/*
 * Scrolls the main texture of this object's material by Speed per second.
 */
using UnityEngine;

public class H_TexTranslating : MonoBehaviour
{
	public Vector2 Speed;

	private Vector2 Offsetter;

	private Material MyMtrl;

	private void Awake()
	{
		Offsetter = new Vector2(0f, 0f);
		MyMtrl = base.GetComponent<Renderer>().material;
		MyMtrl.SetTextureOffset("_MainTex", Offsetter);
	}

	private void Update()
	{
		Offsetter += Time.deltaTime * Speed;
		// Each axis is pulled back by 1 once it passes ±1 (for example, 1.02 becomes 0.02).
		if ((double)Offsetter.y > 1.0)
		{
			Offsetter.y -= 1f;
		}
		else if ((double)Offsetter.y < -1.0)
		{
			Offsetter.y += 1f;
		}
		if ((double)Offsetter.x > 1.0)
		{
			Offsetter.x -= 1f;
		}
		else if ((double)Offsetter.x < -1.0)
		{
			Offsetter.x += 1f;
		}
		MyMtrl.SetTextureOffset("_MainTex", Offsetter);
	}
}
