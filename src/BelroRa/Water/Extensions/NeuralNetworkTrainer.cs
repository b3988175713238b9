using System;
using System.Threading;

namespace BelroRa.Water.Extensions
{
	/// <summary>
	/// A base class for trainers for neural network. Derives should add specific training methods and properties.
	/// </summary>
	public class NeuralNetworkTrainer
	{
		protected readonly NeuralNetwork NeuralNetwork;

		private Action<TrainingData, Random> generateTrainingData;
		private int trainingSteps;
		private float learningRate;
		private Thread[] threads;
		private float totalError;

		public class TrainingData
		{
			public float[] Inputs;
			public float[] Outputs;

			public TrainingData(NeuralNetwork neuralNetwork)
			{
				Inputs = new float[neuralNetwork.InputsCount];
				Outputs = new float[neuralNetwork.OutputsCount];
			}
		}

		public NeuralNetworkTrainer(NeuralNetwork network)
		{
			this.NeuralNetwork = network;
		}

		/// <summary>
		/// Performs the multithreaded learning cycle and waits for all threads to finish. Net's state might be invalid for foreign access
		/// when learning is in progress.
		/// </summary>
		/// <param name="threadCount">Number of threads used for learning.</param>
		/// <param name="learningRate">Perceptron's learning rate.</param>
		/// <param name="trainingSteps">Samples per thread.</param>
		/// <param name="generateTrainingData">This method will be called trainingSteps times per thread.</param>
		public void Train(int threadCount, float learningRate, int trainingSteps, Action<TrainingData, Random> generateTrainingData)
		{
			this.generateTrainingData = generateTrainingData;
			this.learningRate = learningRate;
			this.trainingSteps = trainingSteps;
			// The calling thread runs one share itself, so threadCount 1 starts no extra threads.
			threads = new Thread[threadCount - 1];
			this.totalError = 0;

			for (int thread = 0; thread < threadCount - 1; thread++)
			{
				threads[thread] = new Thread(TrainingThread);
				// Each thread gets a different seed, so the threads generate different samples.
				threads[thread].Start(Environment.TickCount - (threadCount - thread));
			}

			TrainingThread(Environment.TickCount);

			for (int thread = 0; thread < threads.Length; thread++)
			{
				if (threads[thread].IsAlive)
					threads[thread].Join();
			}
		}

		public bool Running
		{
			get
			{
				if (threads != null)
				{
					for (int thread = 0; thread < threads.Length; thread++)
					{
						if (threads[thread].IsAlive)
							return true;
					}
				}

				return false;
			}
		}

		public float TotalError
		{
			get
			{
				return totalError;
			}
		}

		private void TrainingThread(object seed)
		{
			float squareError = 0.0f;
			// Gives this thread its own scratch buffers before it computes.
			this.NeuralNetwork.PrepareThread();
			TrainingData trainingData = new TrainingData(this.NeuralNetwork);
			Random random = new Random((int)seed);

			for (int i = 0; i < trainingSteps; i++)
			{
				generateTrainingData(trainingData, random);

				// The network's weights and deltas are shared by all threads, so each training
				// step runs alone.
				lock(this)
					this.NeuralNetwork.Train(learningRate, trainingData.Inputs, trainingData.Outputs);

				// Reads only this thread's buffers, so it needs no lock.
				squareError += this.NeuralNetwork.ComputeTotalError(trainingData.Outputs);
			}

			lock (this)
				totalError += squareError / trainingSteps / (threads.Length + 1) / this.NeuralNetwork.OutputsCount;
		}

	}
}
