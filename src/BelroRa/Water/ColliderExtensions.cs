using UnityEngine;

namespace BelroRa.Water
{
	/// <summary>Volume and inside test of the closed mesh of a MeshCollider, in world space.</summary>
	public static class ColliderExtensions
	{
		public static float ComputeVolume(this MeshCollider collider)
		{
			Matrix4x4 localToWorld = collider.transform.localToWorldMatrix;
			Mesh mesh = collider.sharedMesh;
			Vector3[] vertices = mesh.vertices;
			float volume = 0.0f;

			// Sum of the signed volumes of the tetrahedra between the origin and each triangle.
			for (int j = 0; j < mesh.subMeshCount; ++j)
			{
				int[] indices = mesh.GetIndices(j);

				for (int n = 0; n + 2 < indices.Length; n += 3)
				{
					Vector3 a = localToWorld.MultiplyPoint3x4(vertices[indices[n]]);
					Vector3 b = localToWorld.MultiplyPoint3x4(vertices[indices[n + 1]]);
					Vector3 c = localToWorld.MultiplyPoint3x4(vertices[indices[n + 2]]);
					volume += Vector3.Dot(a, Vector3.Cross(b, c)) / 6.0f;
				}
			}

			return Mathf.Abs(volume);
		}

		/// <summary>A ray from the point crosses a closed mesh an odd number of times when the point is inside.</summary>
		public static bool IsPointInside(this MeshCollider collider, Vector3 point)
		{
			Matrix4x4 localToWorld = collider.transform.localToWorldMatrix;
			Mesh mesh = collider.sharedMesh;
			Vector3[] vertices = mesh.vertices;
			// A slanted direction, so that the ray seldom runs exactly along an edge.
			Vector3 direction = new Vector3(0.5773f, 0.5774f, 0.5775f);
			int crossings = 0;

			for (int j = 0; j < mesh.subMeshCount; ++j)
			{
				int[] indices = mesh.GetIndices(j);

				for (int n = 0; n + 2 < indices.Length; n += 3)
				{
					Vector3 a = localToWorld.MultiplyPoint3x4(vertices[indices[n]]);
					Vector3 e1 = localToWorld.MultiplyPoint3x4(vertices[indices[n + 1]]) - a;
					Vector3 e2 = localToWorld.MultiplyPoint3x4(vertices[indices[n + 2]]) - a;

					Vector3 p = Vector3.Cross(direction, e2);
					float det = Vector3.Dot(e1, p);

					if (Mathf.Abs(det) < 1e-12f)
						continue;

					Vector3 s = point - a;
					float u = Vector3.Dot(s, p) / det;

					if (u < 0.0f || u > 1.0f)
						continue;

					Vector3 q = Vector3.Cross(s, e1);
					float v = Vector3.Dot(direction, q) / det;

					if (v < 0.0f || u + v > 1.0f)
						continue;

					if (Vector3.Dot(e2, q) / det > 0.0f)
						++crossings;
				}
			}

			return crossings % 2 == 1;
		}
	}
}
