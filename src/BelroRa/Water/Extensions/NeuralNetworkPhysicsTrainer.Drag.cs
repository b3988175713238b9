using UnityEngine;

namespace BelroRa.Water.Extensions
{
	public partial class NeuralNetworkPhysicsTrainer
	{
		/// <summary>
		/// The drag the hull meets moving along direction through a Perlin-wave sea: the submerged
		/// part of the area it shows to the flow (triangles facing direction, projected on the
		/// tangent/bitangent plane) as a fraction of totalMeshArea. Each triangle is cut by the water
		/// plane (up2, waterOffset) raised by the mean wave height at its corners. centerOfDrag is the
		/// centre of that area; centerOfAngularDrag is the centre of the submerged area that meets the
		/// water when the hull spins about up through the centre of mass. Both, like centerOfMass,
		/// are in the min/size box.
		/// </summary>
		private float ComputePerlinDragArea(Vector3[] vertices, int[] indices, Vector3 direction, Vector3 up, Vector3 up2, float waterOffset,
			Vector3 centerOfMass, Vector3 tangent, Vector3 bitangent, ref Matrix4x4 objectSpaceToWaterSurface, Vector3 min, Vector3 size,
			float totalMeshArea, float seed, float frequency, float amplitude, out Vector3 centerOfDrag, out Vector3 centerOfAngularDrag)
		{
			if (mappedVertices == null || mappedVertices.Length < vertices.Length)
			{
				mappedVertices = new Vector2[vertices.Length];
				waterElevations = new float[vertices.Length];
			}

			// Every vertex: its place on the plane across the flow and the wave height over it.
			for (int i = 0; i < vertices.Length; i++)
			{
				mappedVertices[i] = new Vector2(Vector3.Dot(vertices[i], tangent), Vector3.Dot(vertices[i], bitangent));
				Vector3 position = objectSpaceToWaterSurface.MultiplyPoint3x4(vertices[i]);
				waterElevations[i] = Mathf.PerlinNoise(position.x * frequency, position.z * frequency + seed) * amplitude;
			}

			Vector3 pivot = min + Vector3.Scale(centerOfMass, size);
			float dragArea = 0.0f, angularWeight = 0.0f;
			Vector3 dragCenter = new Vector3(), angularCenter = new Vector3();

			for (int n = 0; n < indices.Length; n += 3)
			{
				int ai = indices[n], bi = indices[n + 1], ci = indices[n + 2];
				Vector3 a = vertices[ai], b = vertices[bi], c = vertices[ci];
				Vector3 normal = Vector3.Cross(b - a, c - a);

				if (normal.sqrMagnitude == 0.0f)
					continue;

				float waveHeight = (waterElevations[ai] + waterElevations[bi] + waterElevations[ci]) / 3.0f;
				float submerged = GetFractionOfTriangleBelowPlane(a, b, c, up2, waterOffset + waveHeight);

				if (submerged <= 0.0f)
					continue;

				Vector3 centroid = (a + b + c) / 3.0f;

				if (Vector3.Dot(normal, direction) > 0.0f)
				{
					Vector2 ma = mappedVertices[ai];
					Vector2 e1 = mappedVertices[bi] - ma, e2 = mappedVertices[ci] - ma;
					float projectedArea = Mathf.Abs(e1.x * e2.y - e1.y * e2.x) * 0.5f * submerged;

					dragArea += projectedArea;
					dragCenter += centroid * projectedArea;
				}

				// The water meets a spinning hull on the faces that move into it, the harder the faster.
				float facing = Vector3.Dot(normal.normalized, Vector3.Cross(up, centroid - pivot));

				if (facing > 0.0f)
				{
					float weight = FastMath.TriangleArea(ref a, ref b, ref c) * submerged * facing;

					angularWeight += weight;
					angularCenter += centroid * weight;
				}
			}

			centerOfDrag = dragArea > 0.0f ? Div(dragCenter / dragArea - min, size) : centerOfMass;
			centerOfAngularDrag = angularWeight > 0.0f ? Div(angularCenter / angularWeight - min, size) : centerOfMass;

			return Mathf.Min(dragArea / totalMeshArea, 1.0f);
		}
	}
}
