using System.Collections.Generic;
using SharpNeatLib.NeuralNetwork;

namespace ParaSharpNeatLib
{
    /// <summary>
    /// Arguments for the event raised when a 
    /// network is being evaluated
    /// </summary>
    public class EvaluatingNetworksEventArgs
    {
        private List<INetwork> networks;

        public List<INetwork> Networks
        {
            get { return networks; }
            set { networks = value; }
        }

        /// <summary>
        /// Holds the same list EvaluateNetworks scores next, not a copy. A handler that changes the
        /// list changes what is evaluated.
        /// </summary>
        public EvaluatingNetworksEventArgs(List<INetwork> networks)
        {
            this.networks = networks;
        }
    }
}
