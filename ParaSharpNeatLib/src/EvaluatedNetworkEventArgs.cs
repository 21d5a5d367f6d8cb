/*
 * Carries one network together with the fitness it has just received;
 * RemoteNetworkEvaluator.EvaluateNetworks raises its per-network event with one of these after
 * scoring each non-null network.
 */
using SharpNeatLib.NeuralNetwork;

namespace ParaSharpNeatLib
{
    /// <summary>
    /// Arguments for the event raised when a 
    /// network is evaluated
    /// </summary>
    public class EvaluatedNetworkEventArgs
    {
        private INetwork network;
        private double fitness;

        public double Fitness
        {
            get { return fitness; }
            set { fitness = value; }
        }

        public INetwork Network
        {
            get { return network; }
            set { network = value; }
        }

        public EvaluatedNetworkEventArgs(INetwork network, double fitness)
        {
            this.network = network;
            this.fitness = fitness;
        }
    }
}
