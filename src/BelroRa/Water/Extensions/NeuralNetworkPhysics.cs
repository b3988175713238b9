/*
 * Drives floating physics for a rigidbody from a trained neural network instead of exact mesh
 * clipping. Start gathers mesh colliders, precomputes force constants and builds a local-space
 * voxel grid over their combined bounds, with one water sampler per voxel. Each FixedUpdate packs
 * orientation, motion direction and per-voxel water depth into one input array. It reads
 * immersion, force points and drag back from the network and applies buoyancy, wave, linear-drag
 * and angular-drag forces. TrainNeuralNetwork builds the same grid and hands it to the trainer, so
 * the voxel order and count must match between training and runtime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelroRa.Water.Extensions
{
	/// <summary>
	/// Applies buoyancy forces using preavaluated trained neural network.
	/// </summary>
	public sealed class NeuralNetworkPhysics : MonoBehaviour
	{
		public enum CollidersMode
		{
			/// <summary>
			/// The object will use all the colliders attached to the rigidbody it belongs to.
			/// </summary>
			UseRigidbodyColliders,

			/// <summary>
			/// The object will use all triggers attached to the rigidbody it belongs to.
			/// </summary>
			UseRigidbodyTriggers,

			/// <summary>
			/// The object will use colliders collected in the list in the inspector.
			/// </summary>
			List
		}

		/// <summary>
		/// Per-voxel state: center is fixed in local space, while worldSpacePos, waterPosition and
		/// waveForces are rewritten every physics step.
		/// </summary>
		public class Voxel
		{
			public Vector3 center;
			public Vector3 worldSpacePos;
			public WaterSample sampler;
			public Vector3 waterPosition;
			public Vector3 waveForces;
		}

		[SerializeField] private float buoyancyIntensity = 1f;
		[SerializeField] private float dragCoefficient = 1f;
		[SerializeField] private float frontDragCoefficient = 1f;
		[SerializeField] private float backDragCoefficient = 1f;
		[SerializeField] private float angularDragCoefficient = 3f;
		[SerializeField] private float waveForcesIntensity = 1f;
		[SerializeField] [Range(0f, 0.5f)] private float margin = 0f;
		[SerializeField] [Range(0f, 1f)] private float bounceSuppression = 0.2f;
		[SerializeField] [Range(0f, 1f)] private float samplersPrecision = 1f;
		[SerializeField] private Water water;
		[SerializeField] private NeuralNetwork neuralNetwork;
		[SerializeField] private CollidersMode collidersMode = CollidersMode.UseRigidbodyColliders;
		[SerializeField] private MeshCollider[] colliders;
		/// <summary>
		/// Filled by the trainer through TrainNeuralNetwork and read by OnValidate and
		/// GetTotalBuoyancy.
		/// </summary>
		[SerializeField] private float area;
		[SerializeField] private float volume;
		[SerializeField] private int voxelsX = 1;
		[SerializeField] private int voxelsY = 1;
		[SerializeField] private int voxelsZ = 1;

		private Rigidbody rigidBody;
		/// <summary>
		/// Slots 0 to 8 hold direction data mapped from [-1, 1] to [0, 1], and slot 9 + i holds the
		/// water depth for voxel i, so the length is 9 + voxel count.
		/// </summary>
		private float[] volumeNNInputs;
		/// <summary>
		/// Precomputed by OnValidate, which only runs in play mode, so these stay zero in the
		/// editor.
		/// </summary>
		private Vector3 buoyancyPart;
		private MeshCollider[] usedColliders;
		private float dragPart;
		private float angularDragPart;
		private float wavesPart;

		private Voxel[] voxels;
		/// <summary>
		/// Local-space bounds of the used colliders; network outputs in [0, 1] are mapped into this
		/// box as min + output * size.
		/// </summary>
		private Vector3 min;
		private Vector3 size;

		private void Awake()
		{
			rigidBody = GetComponentInParent<Rigidbody>();
			neuralNetwork.PrepareThread();
		}

		private void Start()
		{
			CollectColliders();
			// Must follow CollectColliders, and force constants must exist before the first
			// FixedUpdate; CreateVoxels then builds the grid and the input array that FixedUpdate
			// writes into.
			OnValidate();
			CreateVoxels();
		}

		private void OnDestroy()
		{
			DisposeVoxels();
		}

		public int VoxelsX
		{
			get { return voxelsX; }
		}

		public int VoxelsY
		{
			get { return voxelsY; }
		}

		public int VoxelsZ
		{
			get { return voxelsZ; }
		}

		public NeuralNetwork NeuralNetwork
		{
			get { return neuralNetwork; }
		}

		public float GetTotalBuoyancy(float fluidDensity = 999.8f)
		{
			// Returns force divided by mass, so an acceleration. With gravity 9.81, volume 1,
			// intensity 1, density 999.8 and mass 1000, the result is about 9.808.
			return Physics.gravity.magnitude * volume * buoyancyIntensity * fluidDensity / rigidBody.mass;
		}

		private void FixedUpdate()
		{
			// Water is sampled one fixed step ahead of the current time.
			float time = Time.time + Time.fixedDeltaTime;

			// Compute denomralized directions.
			Matrix4x4 localToWorld = transform.localToWorldMatrix;
			// World up expressed in local space. An upright object gives (0, 1, 0), which maps to
			// inputs 0.5, 1, 0.5, the same values the zero-spin branch below uses.
			var denormalizedUpDir = transform.InverseTransformDirection(new Vector3(0f, 1f, 0f));

			volumeNNInputs[0] = denormalizedUpDir.x * 0.5f + 0.5f;
			volumeNNInputs[1] = denormalizedUpDir.y * 0.5f + 0.5f;
			volumeNNInputs[2] = denormalizedUpDir.z * 0.5f + 0.5f;

			Vector3 velocity = rigidBody.velocity;
			// A zero velocity normalizes to the zero vector, so inputs 3 to 5 become 0.5.
			var denormalizedVelocityDir = transform.InverseTransformDirection(velocity.normalized); // Local space direction vector.

			volumeNNInputs[3] = denormalizedVelocityDir.x * 0.5f + 0.5f;
			volumeNNInputs[4] = denormalizedVelocityDir.y * 0.5f + 0.5f;
			volumeNNInputs[5] = denormalizedVelocityDir.z * 0.5f + 0.5f;

			var localAngularVelocity = transform.InverseTransformDirection(rigidBody.angularVelocity);
			double angularVelocityMagnitude = Math.Sqrt(localAngularVelocity.x * localAngularVelocity.x + localAngularVelocity.y * localAngularVelocity.y + localAngularVelocity.z * localAngularVelocity.z);

			if (angularVelocityMagnitude > 0.00001f)
			{
				float multiplier = (float)(0.5 / angularVelocityMagnitude);
				volumeNNInputs[6] = localAngularVelocity.x * multiplier + 0.5f;
				volumeNNInputs[7] = localAngularVelocity.y * multiplier + 0.5f;
				volumeNNInputs[8] = localAngularVelocity.z * multiplier + 0.5f;
			}
			else
			{
				volumeNNInputs[6] = 0.5f;
				volumeNNInputs[7] = 1f;
				volumeNNInputs[8] = 0.5f;
			}

			var centerOfMass = rigidBody.centerOfMass;
			var waterSamplerPoint = water.transform.position;
			// m13 is the world y translation of this transform, so this is the water origin height
			// relative to the object origin.
			var waterOffset = waterSamplerPoint.y - localToWorld.m13;

			for (int i = 0; i < voxels.Length; i++)
			{
				var voxel = voxels[i];

				var voxelCenter = voxel.center;

				voxel.worldSpacePos.x = localToWorld.m00 * voxelCenter.x + localToWorld.m01 * voxelCenter.y + localToWorld.m02 * voxelCenter.z + localToWorld.m03;
				voxel.worldSpacePos.y = localToWorld.m10 * voxelCenter.x + localToWorld.m11 * voxelCenter.y + localToWorld.m12 * voxelCenter.z + localToWorld.m13;
				voxel.worldSpacePos.z = localToWorld.m20 * voxelCenter.x + localToWorld.m21 * voxelCenter.y + localToWorld.m22 * voxelCenter.z + localToWorld.m23;

				voxel.sampler.GetAndResetFast(voxel.worldSpacePos.x, voxel.worldSpacePos.z, time, ref voxel.waterPosition, ref voxel.waveForces);
				// Voxel index i here must match the x, y, z order used in CreateVoxels, because
				// the network was trained on that input order.
				volumeNNInputs[9 + i] = (voxel.waterPosition.y + waterOffset) - Vector3.Dot(voxel.center, denormalizedUpDir);
			}

			float[] nnOutputs = neuralNetwork.Compute(volumeNNInputs);

			const float maxOutputError = 0.001f;
			const float outputMultiplier = 1.002004f;

			// Rescales the output so that about 0.000998 maps to 0 and about 0.999 maps to 1. For
			// example, an output of 0.5 gives 0.500002.
			float immersion = nnOutputs[0] * outputMultiplier - maxOutputError;

			if (immersion > 0f)
			{
				if (immersion > 1f)
					immersion = 1f;

				// Apply buoyancy.
				Vector3 force = buoyancyPart * immersion;
				Vector3 buoyantForcePoint = new Vector3(min.x + nnOutputs[1] * size.x, min.y + nnOutputs[2] * size.y, min.z + nnOutputs[3] * size.z);
				// Pulls the force point toward the center of mass, more strongly as immersion
				// grows. With immersion 0.2 and bounceSuppression 0.2, t = 0.2 + 0.2 * 0.8 = 0.36.
				var lerpPoint = Vector3.Lerp(buoyantForcePoint, centerOfMass, immersion + bounceSuppression * (1f - immersion));

				FastMath.MultiplyPoint(ref localToWorld, ref lerpPoint, ref buoyantForcePoint);
				rigidBody.AddForceAtPosition(force, buoyantForcePoint);

				for (int i = 0; i < voxels.Length; i++)
				{
					var voxel = voxels[i];
					var waveForces = voxel.waveForces;

					// Only wave forces with an upward component are applied, and that component
					// multiplies the force again.
					if (waveForces.y > 0f)
						rigidBody.AddForceAtPosition(waveForces * immersion * wavesPart * waveForces.y, voxel.worldSpacePos, ForceMode.Force);
				}

				float drag = nnOutputs[4] * outputMultiplier - maxOutputError;
				var dragSourcePos = new Vector3(min.x + nnOutputs[5] * size.x, min.y + nnOutputs[6] * size.y, min.z + nnOutputs[7] * size.z);
				var dragForcePos = Vector3.Lerp(dragSourcePos, centerOfMass, immersion + bounceSuppression * (1f - immersion));

				// dragSourcePos is passed as the third argument and is used afterwards as the
				// world-space drag point.
				FastMath.MultiplyPoint(ref localToWorld, ref dragForcePos, ref dragSourcePos);

				if (drag > 0f)
				{
					// After clamping, velocity is multiplied by minus its own magnitude, giving a
					// quadratic drag vector opposite the motion.
					if (drag > 1f)
						drag = 1f;

					// Apply drag.
					velocity *= -FastMath.Magnitude(ref velocity);

					float dragCoefficient;
					// Local z of the motion direction blends the coefficients. Forward motion (1)
					// uses frontDragCoefficient, sideways motion (0) uses dragCoefficient, and
					// backward motion (-1) uses backDragCoefficient.
					float cosAngle = denormalizedVelocityDir.z; // As long as the velocity vector is normalized we don't have to use Vector3.Dot method here.

					if (cosAngle > 0f)
						dragCoefficient = this.dragCoefficient * (1f - cosAngle) + frontDragCoefficient * cosAngle;
					else
						dragCoefficient = this.dragCoefficient * (1f + cosAngle) - backDragCoefficient * cosAngle;

					force = velocity * (dragPart * dragCoefficient * drag);
					rigidBody.AddForceAtPosition(force, dragSourcePos);
				}

				// Apply angular drag.
				var pos = new Vector3(min.x + nnOutputs[8] * size.x, min.y + nnOutputs[9] * size.y, min.z + nnOutputs[10] * size.z);
				var radius = pos - centerOfMass;

				// The local angular velocity times its magnitude gives a quadratic term. Its cross
				// product with the lever arm, scaled by the negative angularDragPart, resists the
				// spin, and the result is then rotated to world space.
				force = transform.TransformDirection(Vector3.Cross(localAngularVelocity * FastMath.Magnitude(ref localAngularVelocity), radius) * angularDragPart);

				pos = transform.TransformPoint(pos); // We do not care about the scale as long as moving the rigidbody with the same directed force produces the same amount of torque for every world config.

				rigidBody.AddForceAtPosition(force, pos);
			}
		}

		private Bounds ComputeBounds()
		{
			// Maps each collider's mesh bounds into this transform's space. usedColliders must
			// hold at least one collider, because index 0 seeds the result.
			var mtx = transform.worldToLocalMatrix * usedColliders[0].transform.localToWorldMatrix;
			var bounds = TransformBounds(mtx, usedColliders[0].sharedMesh.bounds);

			for (int i = 1; i < usedColliders.Length; i++)
			{
				mtx = transform.worldToLocalMatrix * usedColliders[i].transform.localToWorldMatrix;
				bounds.Encapsulate(TransformBounds(mtx, usedColliders[i].sharedMesh.bounds));
			}

			return bounds;
		}

		private void CreateVoxels()
		{
			var bounds = ComputeBounds();
			min = bounds.min;
			size = bounds.size;

			// Apply margin - this is a very simple bounds crunch.
			var inverseOffset = min * (1f - margin * 0.5f);
			var scaledSize = size * (1f - margin);

			// The voxel count is the product of the three counts. With a count of zero there are
			// no voxels and only the 9 direction inputs remain.
			voxels = new Voxel[voxelsX * voxelsY * voxelsZ];
			volumeNNInputs = new float[9 + voxels.Length];

			int idx = 0;

			for (int x = 0; x < voxelsX; x++)
			{
				// Cell centers sit at half-cell offsets. With voxelsX 2, min.x -1, size.x 2 and
				// margin 0, the centers are at -0.5 and 0.5.
				var voxelX = inverseOffset.x + scaledSize.x * (0.5f + x) / voxelsX;

				for (int y = 0; y < voxelsY; y++)
				{
					var voxelY = inverseOffset.y + scaledSize.y * (0.5f + y) / voxelsY;

					for (int z = 0; z < voxelsZ; z++)
					{
						var voxelZ = inverseOffset.z + scaledSize.z * (0.5f + z) / voxelsZ;

						// z varies fastest, then y, then x, so idx = (x * voxelsY + y) * voxelsZ +
						// z.
						var voxel = voxels[idx++] = new Voxel();
						voxel.center = new Vector3(voxelX, voxelY, voxelZ);

						// Samplers exist only in play mode, and DisposeVoxels checks the same
						// condition before stopping them.
						if (Application.isPlaying)
						{
							voxel.sampler = new WaterSample(water, WaterSample.DisplacementMode.HeightAndForces, samplersPrecision);
							voxel.sampler.Start(transform.TransformPoint(voxel.center));
						}
					}
				}
			}
		}

		private void DisposeVoxels()
		{
			if (Application.isPlaying)
			{
				for (int i = 0; i < voxels.Length; i++)
					voxels[i].sampler.Stop();
			}

			voxels = null;
		}

		public void TrainNeuralNetwork(int steps, float startLearnFactor = 0.01f, float endLearnFactor = 0.000004f, bool resetNetwork = true)
		{
			CollectColliders();
			CreateVoxels();

			if (neuralNetwork == null)
				neuralNetwork = ScriptableObject.CreateInstance<NeuralNetwork>();

			if (resetNetwork)
				neuralNetwork.Setup(9 + voxels.Length, 12, 12, 12);

			neuralNetwork.TrainedRMSError = -1f;
			// Packs the three counts into 10 bits each, so values stay distinct below 1024. For 2,
			// 3 and 4 the hash is 2 + 3072 + 4194304 = 4197378.
			neuralNetwork.TrainedSettingsHash = voxelsX | (voxelsY << 10) | (voxelsZ << 20);

			var trainer = new NeuralNetworkPhysicsTrainer(neuralNetwork)
			{
				colliders = usedColliders,
				min = min,
				size = size,
				rigidBody = GetComponentInParent<Rigidbody>(),
				transform = transform,
				voxels = voxels,
				voxelsX = voxelsX,
				voxelsY = voxelsY,
				voxelsZ = voxelsZ,
			};

			// The trainer also writes the area and volume fields used by OnValidate and
			// GetTotalBuoyancy. The -1 set above remains the error value until this call returns.
			neuralNetwork.TrainedRMSError = trainer.Train(steps, startLearnFactor, endLearnFactor, out area, out volume);

			DisposeVoxels();
		}

		private static Bounds TransformBounds(Matrix4x4 matrix, Bounds bounds)
		{
			var center = matrix.MultiplyPoint3x4(bounds.center);

			var extents = bounds.extents;
			var axisX = matrix.MultiplyVector(new Vector3(extents.x, 0, 0));
			var axisY = matrix.MultiplyVector(new Vector3(0, extents.y, 0));
			var axisZ = matrix.MultiplyVector(new Vector3(0, 0, extents.z));

			// Each new extent is the sum of the absolute components of the three transformed
			// half-axes, which gives an axis-aligned box enclosing the rotated one.
			extents.x = Mathf.Abs(axisX.x) + Mathf.Abs(axisY.x) + Mathf.Abs(axisZ.x);
			extents.y = Mathf.Abs(axisX.y) + Mathf.Abs(axisY.y) + Mathf.Abs(axisZ.y);
			extents.z = Mathf.Abs(axisX.z) + Mathf.Abs(axisY.z) + Mathf.Abs(axisZ.z);

			return new Bounds { center = center, extents = extents };
		}

		private bool ValidateForEditor()
		{
			// Looks up the rigidbody lazily, recomputes the constants, and reports whether one was
			// found.
			if (rigidBody == null)
			{
				rigidBody = GetComponentInParent<Rigidbody>();
				OnValidate();

				return rigidBody != null;
			}

			return true;
		}

		private void CollectColliders()
		{
			var rb = GetComponentInParent<Rigidbody>();

			var usedColliders = new List<MeshCollider>();

			switch (collidersMode)
			{
				case CollidersMode.UseRigidbodyColliders:
				{
					var allColliders = GetComponentsInChildren<MeshCollider>();
					for (int i = 0; i < allColliders.Length; i++)
					{
						// Keeps only colliders whose nearest parent rigidbody is the same one this
						// component belongs to, so colliders under nested rigidbodies are skipped.
						if (!allColliders[i].isTrigger && allColliders[i].transform.GetComponentInParent<Rigidbody>() == rb)
							usedColliders.Add(allColliders[i]);
					}

					break;
				}

				case CollidersMode.UseRigidbodyTriggers:
				{
					var allColliders = GetComponentsInChildren<MeshCollider>();
					for (int i = 0; i < allColliders.Length; i++)
					{
						if (allColliders[i].isTrigger && allColliders[i].transform.GetComponentInParent<Rigidbody>() == rb)
							usedColliders.Add(allColliders[i]);
					}

					break;
				}

				case CollidersMode.List:
				{
					usedColliders.AddRange(colliders);
					break;
				}
			}

			this.usedColliders = usedColliders.ToArray();
		}

		private void OnValidate()
		{
			if (!Application.isPlaying)
				return;

			buoyancyPart = Physics.gravity * -(volume * buoyancyIntensity * 998.6f); // 998.6f = water density (kg/m^3)
			dragPart = 0.5f * area * 998.6f; // 998.6f = water density (kg/m^3)
			angularDragPart = -0.5f * angularDragCoefficient * area * 998.6f * 10f; // 998.6f = water density (kg/m^3)
			// The wave constant is divided by the voxel count, because FixedUpdate applies a wave
			// force once per voxel.
			wavesPart = (waveForcesIntensity * dragCoefficient * area) / (voxelsX * voxelsY * voxelsZ) * 0.05f * 998.6f; // 998.6f = water density (kg/m^3)
		}
	}
}
