// Stand-in for the SharpNeatLib library (namespace SharpNeatLib.NeuralNetwork), which no
// registry serves: only the members that ParaSharpNeatLib and its experiments call, and the
// smallest real network, one output computed from the weighted sum of the inputs.
using System;

namespace SharpNeatLib.NeuralNetwork
{
    /// <summary>
    /// A function that a neuron applies to its summed input.
    /// </summary>
    public interface IActivationFunction
    {
        double Calculate(double inputSignal);
    }

    /// <summary>
    /// An executable network.
    /// </summary>
    public interface INetwork
    {
        void ClearSignals();
        void SetInputSignals(double[] signalArray);
        void MultipleSteps(int numberOfSteps);
        double GetOutputSignal(int index);
    }

    /// <summary>
    /// The logistic function 1 / (1 + e^-x), with outputs between 0 and 1.
    /// </summary>
    [Serializable]
    public class LogisticActivationFunction : IActivationFunction
    {
        public double Calculate(double inputSignal)
        {
            return 1.0 / (1.0 + Math.Exp(-inputSignal));
        }
    }

    /// <summary>
    /// A network with one output neuron that applies its activation function
    /// to the weighted sum of the inputs plus a bias.
    /// </summary>
    [Serializable]
    public class WeightedSumNetwork : INetwork
    {
        double[] weights;
        double bias;
        IActivationFunction activationFn;
        double[] inputSignals;
        double[] outputSignals = new double[1];

        public WeightedSumNetwork(double[] weights, double bias, IActivationFunction activationFn)
        {
            this.weights = weights;
            this.bias = bias;
            this.activationFn = activationFn;
            this.inputSignals = new double[weights.Length];
        }

        public void ClearSignals()
        {
            Array.Clear(inputSignals, 0, inputSignals.Length);
            outputSignals[0] = 0.0;
        }

        public void SetInputSignals(double[] signalArray)
        {
            Array.Copy(signalArray, inputSignals, inputSignals.Length);
        }

        /// <summary>
        /// Each step sends the inputs through to the output neuron.
        /// </summary>
        public void MultipleSteps(int numberOfSteps)
        {
            for (int step = 0; step < numberOfSteps; step++)
            {
                double sum = bias;
                for (int i = 0; i < weights.Length; i++)
                    sum += weights[i] * inputSignals[i];
                outputSignals[0] = activationFn.Calculate(sum);
            }
        }

        public double GetOutputSignal(int index)
        {
            return outputSignals[index];
        }
    }
}
