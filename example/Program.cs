/*
 * Builds a fixed population of six single-output networks, has the workers named on the command
 * line score it once, and prints each genome's fitness followed by the evaluator's state message.
 */
using System;
using System.Collections.Generic;
using ParaSharpNeatLib;
using SharpNeatLib.Evolution;
using SharpNeatLib.NeuralNetwork;

namespace DistributedMaxExample
{
    /// <summary>
    /// The host's part: evaluates a population once on the workers named in the arguments.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // Seed 1 makes every run build the same weights and biases.
            Random random = new Random(1);
            GenomeList genomes = new GenomeList();
            for (int i = 0; i < 6; i++)
            {
                double[] weights = new double[5];
                for (int j = 0; j < weights.Length; j++)
                    weights[j] = random.NextDouble() * 8.0 - 4.0;
                // Weights fall in [-4, 4) and the bias in [-2, 2); the length of the weight array
                // sets the decoded network's input count.
                genomes.Add(new WeightedSumGenome(weights, random.NextDouble() * 4.0 - 2.0));
            }

            DistributedPopulationEvaluator evaluator =
                new DistributedPopulationEvaluator(new LogisticActivationFunction(), new List<string>(args));
            evaluator.EvaluatePopulation(new Population(genomes), null);

            for (int i = 0; i < genomes.Count; i++)
                Console.WriteLine("Genome " + i + " fitness: " + genomes[i].Fitness);
            Console.WriteLine(evaluator.EvaluatorStateMessage);
        }
    }
}
