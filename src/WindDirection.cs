/*
 * Animates wind streaks. When enabled, it makes spawnCount hidden copies of a template sprite
 * under windsParent. It then repeats a staggered LeanTween cycle in which each copy slides along
 * local Z from 0 to moveDistance while its alpha follows alphaCurve. Offset moves the whole group
 * along Z. Disabling stops the loop and cancels and destroys the copies.
 */
using System.Collections;
using UnityEngine;

public class WindDirection : MonoBehaviour {

	[SerializeField] private SpriteRenderer windRenderer = default;
	[SerializeField] private Transform windsParent = default;
	[SerializeField] private AnimationCurve alphaCurve = default;

	[SerializeField] private int spawnCount = 4;
	[SerializeField] private float spawnDelay = 0.5f;
	[SerializeField] private float moveDistance = 1f;
	[SerializeField] private float moveTime = 2f;

	public float MoveDistance => moveDistance;

	public float Offset
	{
		get
		{
			return windsParent.localPosition.z;
		}
		set
		{
			windsParent.SetLocalPositionZ(value);
		}
	}

	private bool animCoroutine = false;

	private void OnEnable()
	{
		// The template itself is hidden; only its copies are shown.
		windRenderer.gameObject.SetActive(false);
		animCoroutine = true;
		StartCoroutine(AnimCoroutine());
	}
	
	private void OnDisable()
	{
		animCoroutine = false;
		
		for (int i = 0; i < windsParent.childCount; i++)
		{
			GameObject go = windsParent.GetChild(i).gameObject;
			LeanTween.cancel(go);
			Destroy(go);
		}
	}
	
	private IEnumerator AnimCoroutine()
	{
		for (int i = 0; i < spawnCount; i++)
		{
			SpriteRenderer newWind = Instantiate(windRenderer);
			newWind.transform.SetParent(windsParent, false);

			// Alternates sideways: even copies go to x 0.1, odd ones to -0.1.
			float newX = i % 2 == 0 ? 0.1f : -0.1f;
			newWind.transform.SetLocalPositionX(newX);
			
			// Copies start fully transparent so nothing shows before a copy's delayed tween
			// begins.
			newWind.color = new Color(newWind.color.r, newWind.color.g, newWind.color.b, 0);
			newWind.gameObject.SetActive(true);
		}
		
		while (animCoroutine)
		{
			for (int i = 0; i < spawnCount; i++)
			{
				// With the defaults, copies start at 0, 0.5, 1 and 1.5 seconds.
				float delay = i * spawnDelay;
				// Relies on the first spawnCount children of windsParent being the copies made
				// above.
				Transform child = windsParent.GetChild(i);
				
				child.SetLocalPositionZ(0);
				
				LeanTween.moveLocalZ(child.gameObject, moveDistance, moveTime).setDelay(delay);
				LeanTween.alpha(child.gameObject, 1, moveTime).setEase(alphaCurve).setDelay(delay);
			}

			// Waits for the last copy to finish: with the defaults, 4*0.5 + 2 = 4 seconds. The
			// last copy starts at 1.5 s and ends at 3.5 s, so no tweens overlap between cycles.
			yield return new WaitForSeconds(spawnCount * spawnDelay + moveTime);
		}
	}
}
