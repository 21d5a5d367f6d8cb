/*
 * Base class for experiment evaluators that run on a remote host as marshal-by-reference objects.
 * A subclass supplies EvaluateNetwork, the metadata and the lifecycle members; EvaluateNetworks,
 * called through the proxy, scores a list of networks and returns one fitness per list position.
 * Two events let local code observe a batch starting and each network finishing.
 */
using System;
using System.Collections.Generic;
using SharpNeatLib.NeuralNetwork;
using System.Runtime.Remoting;
using SharpNeatLib.Experiments;

namespace ParaSharpNeatLib
{
    /// <summary>
    /// This class will be partly overriden in your experiment code. 
    /// </summary>
    public abstract class RemoteNetworkEvaluator : MarshalByRefObject, IRemoteNetworkEvaluator
    {
        public delegate void EvaluatedNetworkEventHandler(object sender,
            EvaluatedNetworkEventArgs e);
        private EvaluatedNetworkEventHandler evaluatedNetworkEvent;
        /// <summary>
        /// Subscription changes are synchronized on the evaluator instance, so concurrent add and
        /// remove calls do not lose handlers.
        /// </summary>
        public event EvaluatedNetworkEventHandler EvaluatedNetworkEvent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { evaluatedNetworkEvent += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { evaluatedNetworkEvent -= value; }
        }

        public delegate void EvaluatingNetworksEventHandler(object sender,
            EvaluatingNetworksEventArgs e);
        private EvaluatingNetworksEventHandler evaluatingNetworksEvent;
        public event EvaluatingNetworksEventHandler EvaluatingNetworksEvent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { evaluatingNetworksEvent += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { evaluatingNetworksEvent -= value; }
        }

        /// <summary>
        /// This member only gets overriden in your experiment.
        /// Evaluate the single network by returning its fitness.
        /// </summary>
        /// <param name="network">N-N executable network</param>
        /// <returns>Fitness of the network</returns>
        public abstract double EvaluateNetwork(INetwork network);

        /// <summary>
        /// When true, the distributed evaluator assigns the whole decoded generation to Networks
        /// before sending any part here.
        /// </summary>
        protected bool coevolution;
        public bool Coevolution
        {
            get { return coevolution; }
            set { coevolution = value; }
        }

        protected List<INetwork> networks;
        public virtual List<INetwork> Networks
        {
            get { return networks; }
            set { networks = value; }
        }

        public double[] EvaluateNetworks(List<INetwork> networks)
        {
            // Raised once per batch, before any scoring, with the full list this host received.
            if (evaluatingNetworksEvent != null)
                evaluatingNetworksEvent(this, new EvaluatingNetworksEventArgs(networks));

            // Slots for null networks stay 0.0 and raise no event; the caller lifts them to its
            // minimum fitness.
            double[] ret = new Double[networks.Count];
            for (int i = 0; i < networks.Count; i++)
            {

                if (networks[i] != null)
                {
                    // Networks are scored one at a time in list order, and each result is reported
                    // right after it is computed.
                    ret[i] = EvaluateNetwork(networks[i]);
                    if (evaluatedNetworkEvent != null)
                        evaluatedNetworkEvent(this, new EvaluatedNetworkEventArgs(networks[i], ret[i]));
                }
            }
            return ret;
        }

        public abstract string EvaluatorStateMessage { get; }
        public abstract void Initialize();
        public abstract void Dispose();

        public abstract string Name { get; }
        public abstract string Description { get; }
        public abstract string Author { get; }
        public abstract string Version { get; }
        /// <summary>
        /// Never let remoting calls timeout
        /// </summary>
        /// <returns>Don't throw timeout exceptions</returns>
        public override object InitializeLifetimeService()
        {
            // A null lease means an infinite lifetime, so the remoting host never disconnects this
            // object on lease expiry, however long a batch or the gap between generations lasts.
            return null;
        }
    }
}
