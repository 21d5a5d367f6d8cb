using System;
using System.Collections.Generic;
using SharpNeatLib.NeuralNetwork;

namespace ParaSharpNeatLib
{
    /// <summary>
    /// Result from evaluating genomes on one computer. It contains the fitness for all genomes and the ID of the genomes.
    /// </summary>
    public class AsyncEvaluation
    {
        int[] ids;
        RemoteNetworkEvaluator evaluator;
        double[] fitness;

        /// <summary>
        /// IDs of the genomes in their population object
        /// </summary>
        public int[] IDs
        {
            get { return ids; }
            set { ids = value; }
        }

        /// <summary>
        /// Fitness of the evaluated networks
        /// </summary>
        public double[] Fitness
        {
            get { return fitness; }
            set { fitness = value; }
        }

        /// <summary>
        /// The evaluator used by this object
        /// </summary>
        public RemoteNetworkEvaluator Evaluator
        {
            get { return evaluator; }
            set { evaluator = value; }
        }

        /// <summary>
        /// Create a new evaluation object with the given evaluator.
        /// </summary>
        /// <param name="evaluator"></param>
        public AsyncEvaluation(RemoteNetworkEvaluator evaluator)
        {
            this.evaluator = evaluator;
        }

        /// <summary>
        /// This function performs the work of the evaluation.
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="networks"></param>
        /// <param name="minGenomeFitness"></param>
        /// <returns>This evaluation object holding the IDs and fitness values.</returns>
        public AsyncEvaluation Evaluate(int[] ids, List<INetwork> networks, double minGenomeFitness)
        {
            // The IDs are stored before the remote call, so they can still be read from the
            // delegate target if that call throws.
            this.ids = ids;
            fitness = evaluator.EvaluateNetworks(networks);

            for (int i = 0; i < fitness.Length; i++)
            {
                // A null network is never scored by EvaluateNetworks, which leaves its slot at 0,
                // so it gets the floor instead.
                if (networks[i] == null)
                    fitness[i] = minGenomeFitness;
                else
                    fitness[i] = Math.Max(fitness[i], minGenomeFitness);
            }
            // Returning this object gives EndInvoke the IDs and fitness values together.
            return this;
        }
    }
}
