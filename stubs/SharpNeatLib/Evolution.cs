// Stand-in for the SharpNeatLib library (namespace SharpNeatLib.Evolution), which no registry
// serves: only the members that ParaSharpNeatLib calls, a population of genomes, and the
// smallest real genome. The host's EvolutionAlgorithm is a plain stand-in: it evolves nothing.
using System.Collections.Generic;
using SharpNeatLib.NeuralNetwork;

namespace SharpNeatLib.Evolution
{
    /// <summary>
    /// A genome: decodes into a network and keeps the fitness given to it.
    /// </summary>
    public interface IGenome
    {
        INetwork Decode(IActivationFunction activationFn);
        double Fitness { get; set; }
        double TotalFitness { get; set; }
        long EvaluationCount { get; set; }
    }

    /// <summary>
    /// Evaluates every genome of a population.
    /// </summary>
    public interface IPopulationEvaluator
    {
        void EvaluatePopulation(Population pop, EvolutionAlgorithm ea);
        ulong EvaluationCount { get; }
        string EvaluatorStateMessage { get; }
        bool BestIsIntermediateChampion { get; }
        bool SearchCompleted { get; }
    }

    /// <summary>
    /// Plain stand-in for the host's evolution algorithm, which evaluators are only handed.
    /// </summary>
    public class EvolutionAlgorithm
    {
    }

    public class GenomeList : List<IGenome>
    {
    }

    public class Population
    {
        GenomeList genomeList;

        public GenomeList GenomeList
        {
            get { return genomeList; }
        }

        public Population(GenomeList genomeList)
        {
            this.genomeList = genomeList;
        }
    }

    /// <summary>
    /// A genome holding one weight per input and a bias; it decodes into a WeightedSumNetwork.
    /// </summary>
    public class WeightedSumGenome : IGenome
    {
        double[] weights;
        double bias;
        double fitness;
        double totalFitness;
        long evaluationCount;

        public WeightedSumGenome(double[] weights, double bias)
        {
            this.weights = weights;
            this.bias = bias;
        }

        public INetwork Decode(IActivationFunction activationFn)
        {
            return new WeightedSumNetwork(weights, bias, activationFn);
        }

        public double Fitness
        {
            get { return fitness; }
            set { fitness = value; }
        }

        public double TotalFitness
        {
            get { return totalFitness; }
            set { totalFitness = value; }
        }

        public long EvaluationCount
        {
            get { return evaluationCount; }
            set { evaluationCount = value; }
        }
    }
}
