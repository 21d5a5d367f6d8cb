/*
 * Marks a remote network evaluator as coevolutionary and leaves each subclass to supply its
 * network list.
 */
using System.Collections.Generic;
using SharpNeatLib.NeuralNetwork;

namespace ParaSharpNeatLib
{
    public abstract class RemoteCoevolutionNetworkEvaluator : RemoteNetworkEvaluator
    {
        protected RemoteCoevolutionNetworkEvaluator()
            : base()
        {
            // Assigned after the base constructor has run, so this value replaces any the base
            // constructor set.
            coevolution = true;
        }

        public abstract override List<INetwork> Networks { get; set; }
    }
}
