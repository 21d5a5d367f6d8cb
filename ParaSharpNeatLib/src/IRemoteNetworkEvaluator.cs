/*
 * Remote contract for scoring a batch of networks, adding the coevolution flag and shared network
 * list read by the distributed evaluator, plus descriptive metadata and lifecycle calls.
 */
using System;
using System.Collections.Generic;
using SharpNeatLib.NeuralNetwork;
using System.Runtime.Remoting;
using SharpNeatLib.Experiments;

namespace ParaSharpNeatLib
{
    public interface IRemoteNetworkEvaluator : INetworkEvaluator
    {
        double[] EvaluateNetworks(List<INetwork> networks);
        bool Coevolution { get; }
        List<INetwork> Networks { get; }
        string Name { get; }
        string Description { get; }
        string Author { get; }
        string Version { get; }
        void Initialize();
        void Dispose();
    }
}
