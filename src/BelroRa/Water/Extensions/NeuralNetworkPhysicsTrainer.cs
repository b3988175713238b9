/*
 * Trains a neural network on synthetic buoyancy and drag samples generated from the object's
 * colliders. Train first gathers the colliders' combined mesh and a grid of interior sample
 * points. It then calls the base trainer repeatedly, with a callback that fills each sample
 * through TrainPerlinWaterSurface. Each sample places a Perlin-noise water surface at a random
 * orientation and offset against the object. The orientations and per-voxel depths become inputs,
 * and the submerged volume fraction, center of buoyancy and drag quantities, with positions
 * normalized by min and size, become expected outputs. Afterwards Train logs sample predictions,
 * inference timing and error, and returns that error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace BelroRa.Water.Extensions
{
	using Debug = UnityEngine.Debug;
	using Random = System.Random;

	public partial class NeuralNetworkPhysicsTrainer : NeuralNetworkTrainer
	{
		public Transform transform;

		/// <summary>
		/// Meshes, bounds and interior points are all taken from these colliders;
		/// PrecomputeVolumePoints reads colliders[0], so the array must not be empty.
		/// </summary>
		public MeshCollider[] colliders;
		/// <summary>
		/// Each count is multiplied by 8 to set the resolution of the interior sample grid.
		/// </summary>
		public int voxelsX, voxelsY, voxelsZ;
		/// <summary>
		/// Each voxel adds one network input (its depth below the wave), and their count also sets
		/// the noise frequency.
		/// </summary>
		public NeuralNetworkPhysics.Voxel[] voxels;
		public Rigidbody rigidBody;
		/// <summary>
		/// min and size define the box used to normalize positions to 0..1 via Div, so no component
		/// of size may be zero.
		/// </summary>
		public Vector3 min;
		public Vector3 size;

		public NeuralNetworkPhysicsTrainer(NeuralNetwork network) : base(network) {}
		
		public float Train(int steps1, float startLearnFactor, float endLearnFactor, out float area, out float volume)
		{
			Vector3[] vertices;
			int[] indices;
			float totalMeshArea;

			RetrieveMeshData(out vertices, out indices, out totalMeshArea);

			area = totalMeshArea;

			volume = 0.0f;

			for (int i = 0; i < colliders.Length; i++)
				volume += colliders[i].ComputeVolume();

			Vector3 centerOfMass = rigidBody.centerOfMass;
			// Normalizes the center of mass into the min/size box, the same space as the
			// center-of-buoyancy outputs.
			centerOfMass = Div(centerOfMass - min, size);

			Vector3[] pointsPerVoxel = PrecomputeVolumePoints(8 * voxelsX, 8 * voxelsY, 8 * voxelsZ);

			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();

			NeuralNetwork.PrepareThread();
			float[] lastErrors = new float[20];

			for (int step = 0; step < steps1; ++step)
			{
				// The learn factor eases along t^1.5; at the halfway step t is 0.5^1.5 ≈ 0.354, so
				// it moves about a third of the way from start to end.
				float learnFactor = Mathf.Lerp(startLearnFactor, endLearnFactor, Mathf.Pow((float)step / steps1, 1.5f));

				this.Train(4, learnFactor, 3000, (trainingData, random) =>
				{
					TrainPerlinWaterSurface(trainingData, random, pointsPerVoxel, vertices, indices, totalMeshArea,
						centerOfMass, min, size);
				});

				float averageError = this.TotalError;

				// Ring buffer holding the last 20 step errors; older ones are overwritten.
				lastErrors[step % lastErrors.Length] = averageError;
			}

			float time1 = stopwatch.ElapsedMilliseconds / 1000.0f;

			string samples = string.Empty;
			Random random1 = new Random();

			for (int i = 0; i < 10; i++)
			{
				NeuralNetworkTrainer.TrainingData data = new NeuralNetworkTrainer.TrainingData(NeuralNetwork);
				this.TrainPerlinWaterSurface(data, random1, pointsPerVoxel, vertices, indices, totalMeshArea, centerOfMass, min, size);

				float[] output = NeuralNetwork.Compute(data.Inputs);

				samples += string.Format("-------- ({22}) --------\n\n{0:0.000}\t{11:0.000}\tSubmerged volume\n{1:0.000}\t{12:0.000}\tCenter of buoyancy\n{2:0.000}\t{13:0.000}\n{3:0.000}\t{14:0.000}\n\n{4:0.000}\t{15:0.000}\tDrag cross-section area\n{5:0.000}\t{16:0.000}\tCenter of drag\n{6:0.000}\t{17:0.000}\n{7:0.000}\t{18:0.000}\n\n{8:0.000}\t{19:0.000}\tCenter of angular drag\n{9:0.000}\t{20:0.000}\n{10:0.000}\t{21:0.000}\n\n",
				    data.Outputs[0], data.Outputs[1], data.Outputs[2], data.Outputs[3], data.Outputs[4], data.Outputs[5], data.Outputs[6], 
					data.Outputs[7], data.Outputs[8], data.Outputs[9], data.Outputs[10],
					output[0], output[1], output[2], output[3], output[4], output[5], output[6], 
					output[7], output[8], output[9], output[10], i + 1);
			}

			// measure average inference time
			NeuralNetworkTrainer.TrainingData[] testSet = new NeuralNetworkTrainer.TrainingData[20];

			for (int i = 0; i < testSet.Length; i++)
			{
				testSet[i] = new NeuralNetworkTrainer.TrainingData(NeuralNetwork);
				this.TrainPerlinWaterSurface(testSet[i], random1, pointsPerVoxel, vertices, indices, totalMeshArea, centerOfMass, min, size);
			}

			stopwatch.Reset();
			stopwatch.Start();

			for (int i = 0; i < testSet.Length; i++)
				NeuralNetwork.Compute(testSet[i].Inputs);

			// Ticks are divided by the sample count and by 10000 to give the per-inference figure
			// logged as milliseconds.
			float time = (float)stopwatch.ElapsedTicks / testSet.Length / 10000;

			float averageError1 = 0.0f;
			int averageCount = Mathf.Min(lastErrors.Length, steps1);

			for (int i = 0; i < averageCount; ++i)
				averageError1 += lastErrors[i];

			// The square root of the buffered errors' sum divided by the 20-slot buffer length is
			// logged as the RMS error and returned.
			averageError1 = (float)Math.Sqrt(averageError1 / lastErrors.Length);

			Debug.LogFormat("Processed {0}k training samples in {1:0}s.\nRMS error: {2}.\nNetwork has {3} inputs, {4} outputs.\nComputation requires {5} multiplications and additions, {6} exp calls and takes {7:0.0000} ms on average to compute on current CPU in debug mode.\n\n******Samples******\n\nExpected\tComputed\tDescription\n\n{8}",
				Mathf.Max(steps1, 0) * 3000 * 4 / 1000, time1, averageError1, NeuralNetwork.InputsCount, NeuralNetwork.OutputsCount,
				NeuralNetwork.GetLayerNeuronCount(0) * (NeuralNetwork.InputsCount + 1) + NeuralNetwork.GetLayerNeuronCount(1) * (NeuralNetwork.GetLayerNeuronCount(0) + 1) + NeuralNetwork.OutputsCount * (NeuralNetwork.GetLayerNeuronCount(1) + 1),
				NeuralNetwork.GetLayerNeuronCount(0) + NeuralNetwork.GetLayerNeuronCount(1) + NeuralNetwork.OutputsCount, time, samples);

			return averageError1;
		}

		[ThreadStatic] private static Vector2[] mappedVertices;
		[ThreadStatic] private static float[] waterElevations;

		private void RetrieveMeshData(out Vector3[] vertices, out int[] indices, out float totalMeshArea)
		{
			List<Vector3> verticesList = new List<Vector3>();
			List<int> indicesList = new List<int>();
			int offset = 0;
			totalMeshArea = 0.0f;

			for (int i = 0; i < colliders.Length; ++i)
			{
				MeshCollider collider = colliders[i];
				// Maps collider-local vertices into this trainer's transform space, so all meshes
				// share one frame with the interior points.
				Matrix4x4 localToWorld = transform.worldToLocalMatrix * collider.transform.localToWorldMatrix;
				Mesh mesh = collider.sharedMesh;

				Vector3[] localVertices = mesh.vertices;
				for (int k = 0; k < localVertices.Length; k++)
					verticesList.Add(localToWorld.MultiplyPoint3x4(localVertices[k]));

				for (int j = 0; j < mesh.subMeshCount; ++j)
				{
					int[] subIndices = mesh.GetIndices(j);
					int n = 0;

					// Assumes triangle topology: indices are consumed three at a time.
					while (n < subIndices.Length)
					{
						int ai = subIndices[n++];
						int bi = subIndices[n++];
						int ci = subIndices[n++];

						Vector3 a = localVertices[ai];
						Vector3 b = localVertices[bi];
						Vector3 c = localVertices[ci];

						// The cross product's magnitude is twice the triangle's area, so the total
						// is halved after the loop.
						totalMeshArea += Vector3.Cross(b - a, c - a).magnitude;

						// Indices are shifted by the number of vertices already added, so they
						// point into the concatenated vertex list.
						indicesList.Add(offset + ai);
						indicesList.Add(offset + bi);
						indicesList.Add(offset + ci);
					}
				}

				offset += localVertices.Length;
			}

			vertices = verticesList.ToArray();
			indices = indicesList.ToArray();
			totalMeshArea = totalMeshArea * 0.5f;
		}

		private void TrainPerlinWaterSurface(NeuralNetworkTrainer.TrainingData trainingData, Random random, Vector3[] buoyancySamples, 
			Vector3[] vertices, int[] indices, float totalMeshArea, Vector3 centerOfMass, Vector3 min, Vector3 size)
		{
			float[] inputs = trainingData.Inputs;
			float[] outputs = trainingData.Outputs;

			float seed = (float)random.NextDouble() * 100000.0f;
			// Equivalent to voxels.Length / size.z.
			float frequency = 1.0f / (size.z / voxels.Length);
			// Wave amplitude is uniform in 0.25..4.25.
			float amplitude = 0.25f + (float)random.NextDouble() * 4.0f;

			Vector3 direction = RandomOnUnitSphere(random);

			// Picks a helper axis that is not nearly parallel to direction, so the cross product
			// cannot collapse to zero. The same is done for up2 below.
			Vector3 tangent = Vector3.Cross(direction, Mathf.Abs(Vector3.Dot(direction, Vector3.up)) > 0.95f ? Vector3.right : Vector3.up).normalized;
			Vector3 bitangent = Vector3.Cross(direction, tangent).normalized;

			Vector3 up = RandomOnUnitSphere(random);
			Vector3 up2 = RandomOnUnitSphere(random);
			// The offset range is scaled by the object's extent along the water normal.
			// waterOffset is uniform in ±0.625 of that extent, which lets samples range from fully
			// out of the water to fully under it.
			float vOffset = Mathf.Abs(Vector3.Dot(size, up2)) * 1.25f;
			float waterOffset = ((float)random.NextDouble() - 0.5f) * vOffset;
			Vector3 tangent2 = Vector3.Cross(up2, Mathf.Abs(Vector3.Dot(up2, Vector3.up)) > 0.95f ? Vector3.right : Vector3.up).normalized;
			Vector3 bitangent2 = Vector3.Cross(up2, tangent2).normalized;

			Vector4 column = new Vector4(0.0f, -waterOffset, 0.0f, 1.0f);

			// The rows form a rotation whose y axis is up2, so transformed y measures height along
			// the water normal. The translation column subtracts waterOffset from that height.
			Matrix4x4 objectSpaceToWaterSurface = Matrix4x4.identity;
			objectSpaceToWaterSurface.SetRow(0, tangent2);
			objectSpaceToWaterSurface.SetRow(1, up2);
			objectSpaceToWaterSurface.SetRow(2, bitangent2);
			objectSpaceToWaterSurface.SetColumn(3, column);

			// Unit-vector components in -1..1 are remapped to 0..1; for example -1 becomes 0 and 0
			// becomes 0.5.
			inputs[0] = up2.x * 0.5f + 0.5f;
			inputs[1] = up2.y * 0.5f + 0.5f;
			inputs[2] = up2.z * 0.5f + 0.5f;

			inputs[3] = direction.x * 0.5f + 0.5f;
			inputs[4] = direction.y * 0.5f + 0.5f;
			inputs[5] = direction.z * 0.5f + 0.5f;

			inputs[6] = up.x * 0.5f + 0.5f;
			inputs[7] = up.y * 0.5f + 0.5f;
			inputs[8] = up.z * 0.5f + 0.5f;

			// submerged volume
			Vector3 centerOfBuoyancy;
			// Compresses the volume fraction into 0.001..0.999; 0 becomes 0.001, 1 becomes 0.999
			// and 0.5 stays 0.5.
			outputs[0] = 0.001f + ComputePerlinVoxelFrac(buoyancySamples, ref objectSpaceToWaterSurface, centerOfMass, min, size, 
				seed, frequency, amplitude, out centerOfBuoyancy) * 0.998f;
			outputs[1] = centerOfBuoyancy.x;
			outputs[2] = centerOfBuoyancy.y;
			outputs[3] = centerOfBuoyancy.z;

			// linear drag
			Vector3 centerOfDrag;
			Vector3 centerOfAngularDrag;
			outputs[4] = 0.001f + this.ComputePerlinDragArea(vertices, indices, direction, up, up2, waterOffset, centerOfMass, 
				tangent, bitangent, ref objectSpaceToWaterSurface, min, size, totalMeshArea, seed, frequency, amplitude, 
				out centerOfDrag, out centerOfAngularDrag) * 0.998f;
			outputs[5] = centerOfDrag.x;
			outputs[6] = centerOfDrag.y;
			outputs[7] = centerOfDrag.z;

			outputs[8] = centerOfAngularDrag.x;
			outputs[9] = centerOfAngularDrag.y;
			outputs[10] = centerOfAngularDrag.z;

			// Must run after both measurements. Adding seed/frequency to the z translation makes
			// z*frequency include +seed, matching the offset ComputePerlinVoxelFrac adds to its
			// noise lookup, so voxel inputs sample the same waves.
			objectSpaceToWaterSurface.m23 += seed / frequency;

			for (int j = 0; j < voxels.Length; j++)
			{
				NeuralNetworkPhysics.Voxel voxel = voxels[j];

				Vector3 voxelCenter = objectSpaceToWaterSurface.MultiplyPoint3x4(voxel.center);
				// Positive when the voxel center lies below the wave surface. inputs must hold at
				// least 9 + voxels.Length entries.
				inputs[9 + j] = -voxelCenter.y + Mathf.PerlinNoise(voxelCenter.x * frequency, voxelCenter.z * frequency) * amplitude;
			}
		}

		private static Vector3 RandomOnUnitSphere(Random random)
		{
			// Marsaglia's rejection method: sample the unit disk, then map to a uniformly
			// distributed point on the sphere. For example, v1=0.6 and v2=0 give (0.96, 0, 0.28),
			// which has length 1.
			while (true)
			{
				double v1 = random.NextDouble() * 2 - 1;
				double v2 = random.NextDouble() * 2 - 1;

				if (v1 * v1 + v2 * v2 < 1)
				{
					double multi = Math.Sqrt(1 - v1 * v1 - v2 * v2);

					return new Vector3((float)(2 * v1 * multi), (float)(2 * v2 * multi), (float)(1 - 2 * (v1 * v1 + v2 * v2)));
				}
			}
		}

		private static float ComputePerlinVoxelFrac(Vector3[] points, ref Matrix4x4 objectSpaceToWaterSurface, Vector3 centerOfMass, Vector3 min, 
			Vector3 size, float seed, float frequency, float amplitude, out Vector3 centerOfBuoyancy)
		{
			centerOfBuoyancy = new Vector3();
			int below = 0;

			Vector3 surfacePoint = new Vector3();
			float retSurfaceHeight = float.PositiveInfinity;

			// A point counts as submerged when its height along the water normal is at or below
			// the Perlin wave height at its horizontal position.
			for (int i = 0; i < points.Length; i++)
			{
				Vector3 position = objectSpaceToWaterSurface.MultiplyPoint3x4(points[i]);

				float waveHeight = Mathf.PerlinNoise(position.x * frequency, position.z * frequency + seed) * amplitude;

				if (position.y <= waveHeight)
				{
					centerOfBuoyancy += points[i];
					++below;
				}
				else if (retSurfaceHeight >= position.y)
				{
					retSurfaceHeight = position.y;
					surfacePoint = points[i];
				}
			}

			// The fraction of sample points submerged approximates the submerged volume fraction.
			// An empty point array yields NaN.
			float volumeFrac = (float)below / points.Length;
			// Averages submerged points in object space and normalizes them to the min/size box.
			// When none are submerged, the lowest dry point is used instead.
			centerOfBuoyancy = below == 0 ? Div(surfacePoint - min, size) : Div((centerOfBuoyancy / below) - min, size);

			return volumeFrac;
		}

		private static bool GetEdgeIntersection(Vector3 p1, Vector3 p2, float d1, float d2, ref Vector3 intersectionPoint)
		{
			// Returns false only when both endpoints are strictly on the same side. A zero
			// distance counts as a crossing, at that endpoint.
			if (d1 * d2 > 0.0f)
				return false;

			// Linear interpolation of the zero crossing; d1=1 and d2=-3 give t=0.25 along p1→p2.
			float intersectionFactor = d1 / (d1 - d2);
			intersectionPoint = p1 + intersectionFactor * (p2 - p1);

			return true;
		}

		private static float GetFractionOfTriangleBelowPlane(Vector3 a, Vector3 b, Vector3 c, Vector3 planeNormal, float planeOffset)
		{
			float ad = Vector3.Dot(planeNormal, a) - planeOffset;
			float bd = Vector3.Dot(planeNormal, b) - planeOffset;
			float cd = Vector3.Dot(planeNormal, c) - planeOffset;
			
			// No strict sign change means the triangle lies entirely on one side: 0 if above the
			// plane, 1 otherwise.
			if (ad * bd >= 0.0f && bd * cd >= 0.0f && ad * cd >= 0.0f)
				return ad > 0.0f ? 0.0f : 1.0f;

			float area = FastMath.TriangleArea(ref a, ref b, ref c);

			Vector3 p = new Vector3(), q = new Vector3();

			// Finds the two crossed edges. The small triangle at their shared vertex is cut off by
			// the plane, and its area is divided by the whole triangle's area. If that vertex is
			// above, the below fraction is one minus that ratio. For example, ad=1, bd=cd=-1 gives
			// midpoints, a ratio of 0.25, and a result of 0.75.
			if (GetEdgeIntersection(a, b, ad, bd, ref p))
			{
				if (GetEdgeIntersection(a, c, ad, cd, ref q))
				{
					float fraction = FastMath.TriangleArea(ref a, ref p, ref q) / area;

					return ad > 0.0f ? 1.0f - fraction : fraction;
				}
				else if (GetEdgeIntersection(b, c, bd, cd, ref q))
				{
					float fraction = FastMath.TriangleArea(ref b, ref p, ref q) / area;

					return bd > 0.0f ? 1.0f - fraction : fraction;
				}
				else
					throw new InvalidOperationException();
			}
			else if (GetEdgeIntersection(b, c, bd, cd, ref p))
			{
				if (GetEdgeIntersection(a, b, ad, bd, ref q))
				{
					float fraction = FastMath.TriangleArea(ref b, ref p, ref q) / area;

					return bd > 0.0f ? 1.0f - fraction : fraction;
				}
				else if (GetEdgeIntersection(a, c, ad, cd, ref q))
				{
					float fraction = FastMath.TriangleArea(ref c, ref p, ref q) / area;

					return cd > 0.0f ? 1.0f - fraction : fraction;
				}
				else
					throw new InvalidOperationException();
			}
			else
				throw new InvalidOperationException();
		}

		private static Vector3 Div(Vector3 a, Vector3 b)
		{
			// Component-wise division; a zero component of b yields infinity or NaN.
			a.x /= b.x;
			a.y /= b.y;
			a.z /= b.z;

			return a;
		}

		private Vector3[] PrecomputeVolumePoints(int countX, int countY, int countZ)
		{
			// Builds the world-space union of all collider bounds as the sampling box.
			Bounds bounds = this.colliders[0].bounds;

			for (int i = 1; i < this.colliders.Length; i++)
				bounds.Encapsulate(this.colliders[i].bounds);

			Vector3 min = bounds.min;
			Vector3 max = bounds.max;

			List<Vector3> retPoints = new List<Vector3>();

			for (int x = 0; x < countX; x++)
			{
				for (int y = 0; y < countY; y++)
				{
					for (int z = 0; z < countZ; z++)
					{
						Vector3 point;

						// Samples cell centers; with countX=16, x runs from 1/32 to 31/32 of the
						// box width.
						point.x = Mathf.Lerp(min.x, max.x, (x + 0.5f) / countX);
						point.y = Mathf.Lerp(min.y, max.y, (y + 0.5f) / countY);
						point.z = Mathf.Lerp(min.z, max.z, (z + 0.5f) / countZ);

						for (int i = 0; i < colliders.Length; i++)
						{
							// Keeps a point once if it lies inside any collider, converted into
							// this trainer's transform space to match the mesh vertices.
							if (colliders[i].IsPointInside(point))
							{
								retPoints.Add(transform.InverseTransformPoint(point));
								break;
							}
						}
					}
				}
			}

			return retPoints.ToArray();
		}
	}
}
