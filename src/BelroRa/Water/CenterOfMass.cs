/*
 * Sets the parent Rigidbody's center of mass to this object's position, converted into that body's
 * local space, whenever enabled.
 */
using UnityEngine;

namespace BelroRa.Water
{
	public sealed class CenterOfMass : MonoBehaviour
	{
		private void OnEnable()
		{
			Apply();
		}

		public void Apply()
		{
			Rigidbody rigidbody = GetComponentInParent<Rigidbody>();

			if (rigidbody != null)
				rigidbody.centerOfMass = rigidbody.transform.worldToLocalMatrix.MultiplyPoint3x4(transform.position);
		}
	}
}
