/*
 * Exposes a button's inspector-assigned border object for read-only access by other code.
 */
using UnityEngine;

public class ConfigButtonParams : MonoBehaviour
{
	public GameObject ButtonBorder
	{
		get { return buttonBorder; }
	}

#region PRIVATE

	[SerializeField] GameObject buttonBorder = null;

#endregion
}
