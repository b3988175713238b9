/*
 * Removes this component as soon as it wakes, leaving its GameObject in place.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RailHolder : MonoBehaviour
{
	[SerializeField]
	private GameObject exitMessage;

	[SerializeField]
	private Text messageElement;

	public void Awake()
	{
		Object.Destroy(this);
	}
}
