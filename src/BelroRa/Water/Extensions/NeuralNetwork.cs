/*
 * Holds a feed-forward network of sigmoid layers as a serializable Unity asset, and runs and
 * trains it by backpropagation with momentum. Setup or Copy fills the layer array and weights.
 * Compute passes inputs layer by layer through per-thread scratch buffers, so PrepareThread must
 * run on a thread before Compute, Train or ComputeTotalError are used there. Train runs Compute
 * and works out the output deltas. It then passes them back through the layers and updates every
 * layer's weights, creating the non-serialized delta arrays on first use.
 */
using System;
using UnityEngine;


namespace BelroRa.Water.Extensions
{
	/// <summary>
	/// A neural network.
	/// </summary>
	[Serializable]
	public sealed class NeuralNetwork : ScriptableObject
	{
		/// <summary>
		/// Ordered from the first layer after the inputs to the output layer; layer 0 reads the raw
		/// inputs.
		/// </summary>
		[SerializeField]
		private NeuralLayer[] layers;

		[SerializeField]
		private int trainedSettingsHash;

		[SerializeField]
		private float trainedRMSError = -1.0f;

		/// <summary>
		/// Not serialized, so after the asset is reloaded it is false again and Train re-creates
		/// the delta arrays.
		/// </summary>
		[NonSerialized]
		private bool preparedForTraining;

		private const int maxLayerCount = 4;
		private const int maxLayerSize = 256;
		private const float momentum = 0.9f;

		/// <summary>
		/// Compute writes layer i's outputs into Buffers[i], so layer count and layer sizes must
		/// stay within maxLayerCount and maxLayerSize.
		/// </summary>
		[ThreadStatic]
		private static float[][] Buffers;

		/// <summary>
		/// Copies neuron counts and clones weights into new arrays; delta and momentum state is not
		/// copied.
		/// </summary>
		public void Setup(NeuralNetwork copy)
		{
			layers = new NeuralLayer[copy.layers.Length];

			for (int layer = 0; layer < layers.Length; layer++)
			{
				layers[layer] = new NeuralLayer
				{
					NeuronCount = copy.layers[layer].NeuronCount,
					Weights = (float[])copy.layers[layer].Weights.Clone()
				};
			}
		}

		public void Setup(int inputsSize, int outputsSize)
		{
			layers = new NeuralLayer[] { new NeuralLayer(inputsSize, outputsSize) };
		}

		public void Setup(int inputsSize, int hiddenLayerSize, int outputsSize)
		{
			layers = new NeuralLayer[] { new NeuralLayer(inputsSize, hiddenLayerSize), new NeuralLayer(hiddenLayerSize, outputsSize) };
		}

		public void Setup(int inputsSize, int hiddenLayerSize, int hiddenLayerSize2, int outputsSize)
		{
			layers = new NeuralLayer[3] { new NeuralLayer(inputsSize, hiddenLayerSize), new NeuralLayer(hiddenLayerSize, hiddenLayerSize2), new NeuralLayer(hiddenLayerSize2, outputsSize) };
		}

		public void Setup(int inputsSize, int hiddenLayerSize, int hiddenLayerSize2, int hiddenLayerSize3, int outputsSize)
		{
			layers = new NeuralLayer[4] { new NeuralLayer(inputsSize, hiddenLayerSize), new NeuralLayer(hiddenLayerSize, hiddenLayerSize2),
				new NeuralLayer(hiddenLayerSize2, hiddenLayerSize3), new NeuralLayer(hiddenLayerSize3, outputsSize) };
		}

		/// <summary>
		/// Returns the calling thread's last-layer buffer, which is maxLayerSize long and is
		/// overwritten by the next Compute on that thread; only the first OutputsCount entries are
		/// results.
		/// </summary>
		public float[] Compute(float[] inputs)
		{
			float[][] buffers = Buffers;

			ComputeSigmoidLayer(inputs, inputs.Length, buffers[0], layers[0]);

			for (int layer = 1; layer < layers.Length; layer++)
				ComputeSigmoidLayer(buffers[layer - 1], layers[layer - 1].NeuronCount, buffers[layer], layers[layer]);

			return buffers[layers.Length - 1];
		}

		/// <summary>
		/// Trains on one sample: forward pass, then deltas from the output layer backward, then
		/// weight updates; layer 0 is trained against the raw inputs.
		/// </summary>
		public void Train(float learningRate, float[] inputs, float[] outputs)
		{
			Compute(inputs);

			if (!preparedForTraining || layers[0].AccumulatedDeltas == null)
				PrepareForTraining();

			float[][] buffers = Buffers;

			ComputeDeltas(buffers[layers.Length - 1], outputs, layers[layers.Length - 1]);

			for (int layerIndex = layers.Length - 2; layerIndex >= 0; layerIndex--)
				PropagateDeltas(buffers[layerIndex], layers[layerIndex], layers[layerIndex + 1]);

			for (int layerIndex = layers.Length - 1; layerIndex >= 0; layerIndex--)
			{
				Train(learningRate,
					  layerIndex != 0 ? buffers[layerIndex - 1] : inputs,
					  layerIndex != 0 ? layers[layerIndex - 1].NeuronCount : inputs.Length,
					  layers[layerIndex]);
			}
		}

		/// <summary>
		/// Compares targets with the outputs left in this thread's buffer by the last Compute or
		/// Train, e.g. outputs 0.8 and 0.3 against targets 1 and 0 give 0.04 + 0.09 = 0.13.
		/// </summary>
		public float ComputeTotalError(float[] outputs)
		{
			float totalError = 0.0f;
			float[] extractedOutputs = Buffers[layers.Length - 1];

			for (int output = 0; output < outputs.Length; output++)
			{
				float diff = extractedOutputs[output] - outputs[output];
				totalError += diff * diff;
			}

			return totalError;
		}

		public void PrepareThread()
		{
			if (Buffers == null)
			{
				Buffers = new float[maxLayerCount][];

				for (int i = 0; i < Buffers.Length; i++)
				{
					Buffers[i] = new float[maxLayerSize];
				}
			}
		}

		/// <summary>
		/// Like Setup(copy), but reuses existing layer objects and weight arrays whose lengths
		/// match, copying values in place.
		/// </summary>
		public void Copy(NeuralNetwork copy)
		{
			if (layers == null || layers.Length != copy.layers.Length)
				layers = new NeuralLayer[copy.layers.Length];

			for (int layer = 0; layer < layers.Length; layer++)
			{
				if (layers[layer] == null)
					layers[layer] = new NeuralLayer();

				layers[layer].NeuronCount = copy.layers[layer].NeuronCount;

				if (layers[layer].Weights != null && layers[layer].Weights.Length == copy.layers[layer].Weights.Length)
					Array.Copy(copy.layers[layer].Weights, layers[layer].Weights, layers[layer].Weights.Length);
				else
					layers[layer].Weights = (float[])copy.layers[layer].Weights.Clone();
			}
		}

		#region Properties

		public int InputsCount { get { return layers[0].InputsCount; } }
		public int OutputsCount { get { return layers[layers.Length - 1].NeuronCount; } }
		public int TrainedSettingsHash { get { return trainedSettingsHash; } set { trainedSettingsHash = value; } }
		public float TrainedRMSError { get { return trainedRMSError; } set { trainedRMSError = value; } }

		#endregion

		public int GetLayerNeuronCount(int index)
		{
			return layers[index].NeuronCount;
		}

		/// <summary>
		/// AccumulatedDeltas holds one momentum term per weight, and Deltas holds one error term
		/// per neuron.
		/// </summary>
		private void PrepareForTraining()
		{
			preparedForTraining = true;

			for (int i = 0; i < layers.Length; i++)
			{
				layers[i].AccumulatedDeltas = new float[layers[i].Weights.Length];
				layers[i].Deltas = new float[layers[i].NeuronCount];
			}
		}

		#region Specialized Compute/Train Functions

		/// <summary>
		/// Weights are stored per neuron as a bias followed by one weight per input, so each neuron
		/// uses 1 + inputsCount entries; with 3 inputs, neuron 1's bias is weights[4].
		/// </summary>
		private static void ComputeSigmoidLayer(float[] inputs, int inputsCount, float[] outputs, NeuralLayer outputLayer)
		{
			int neuronCount = outputLayer.NeuronCount;
			int weight = 0;
			float[] weights = outputLayer.Weights;

			for (int neuron = 0; neuron < neuronCount; neuron++)
			{
				float sum = weights[weight++];

				for (int input = 0; input < inputsCount; input++)
					sum += inputs[input] * weights[weight++];

				// Logistic sigmoid, e.g. sum 0 gives 0.5, keeping every output between 0 and 1.
				outputs[neuron] = (float)(1.0 / (1.0 + Math.Exp(-sum)));
			}
		}

		private static void ComputeDeltas(float[] outputs, float[] correctOutputs, NeuralLayer layer)
		{
			float[] deltas = layer.Deltas;

			for (int i = 0; i < deltas.Length; i++)
			{
				float output = outputs[i];
                // Sigmoid derivative times error, e.g. output 0.8 with target 1 gives 0.8 * 0.2 *
                // 0.2 = 0.032.
                float delta = output * (1.0f - output) * (correctOutputs[i] - output);
				deltas[i] = delta;
			}
		}

		private static void PropagateDeltas(float[] values, NeuralLayer layer, NeuralLayer outputLayer)
		{
			float[] deltas = layer.Deltas;

			if (deltas == null)
				deltas = layer.Deltas = new float[layer.NeuronCount];

			float[] outputDeltas = outputLayer.Deltas;

			for (int i = 0; i < deltas.Length; i++)
			{
				float sum = 0.0f;

				for (int j = 0; j < outputDeltas.Length; j++)
					sum += outputDeltas[j] * outputLayer.Weights[j * (deltas.Length + 1) + 1 + i];

				// values are this layer's sigmoid outputs, so values * (1 - values) is the sigmoid
				// derivative.
				deltas[i] = values[i] * (1.0f - values[i]) * sum;
			}
		}

		private static void Train(float learningRate, float[] inputValues, int previousLayerSize, NeuralLayer layer)
		{
			int weight = 0;
			float[] deltas = layer.Deltas;
			float[] accumulatedDeltas = layer.AccumulatedDeltas;
			float[] weights = layer.Weights;

			for (int neuron = 0; neuron < deltas.Length; neuron++)
			{
				float delta = learningRate * deltas[neuron];

				for (int input = -1; input < previousLayerSize; input++)
				{
					// Adds the change accumulated on the previous call first, so a sample's
					// gradient reaches the weights on the next call, plus 0.9 times the leftover
					// change.
					weights[weight] += accumulatedDeltas[weight];
					// Index -1 is the bias, whose input is treated as 1.
					accumulatedDeltas[weight] = momentum * accumulatedDeltas[weight] + (input != -1 ? inputValues[input] * delta : delta);
					weight++;
				}
			}
		}

		#endregion

		[Serializable]
		public sealed class NeuralLayer
		{
			public int NeuronCount;
			public float[] Weights;
			[NonSerialized]
			public float[] AccumulatedDeltas;
			[NonSerialized]
			public float[] Deltas;

			public NeuralLayer() { }
			public NeuralLayer(int previousLayerSize, int neuronCount)
			{
				NeuronCount = neuronCount;

				Weights = new float[neuronCount * (1 + previousLayerSize)];
				for (int i = 0; i < Weights.Length; i++)
					Weights[i] = UnityEngine.Random.value * momentum + 0.1f;
			}

			public int InputsCount
			{
				get
				{
					// Reverses the 1 + inputs stride, e.g. 8 weights over 2 neurons give 8 / 2 - 1
					// = 3 inputs.
					return Weights.Length / NeuronCount - 1;
				}
			}
		}
	}
}
