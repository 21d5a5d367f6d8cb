/*
 * Tests RemoteMaxNetworkEvaluator on a four-row, five-column data file in a temporary path, using
 * networks with zero weights whose output depends on the bias alone, and records the events raised
 * while networks are evaluated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ParaSharpNeatLib;
using SharpNeatLib.Experiments;
using SharpNeatLib.NeuralNetwork;
using Xunit;

namespace ParaSharpNeatLib.Tests
{
    public class RemoteMaxNetworkEvaluatorTests
    {
        /// <summary>
        /// Largest value in column 0 in rows 1 and 4, in column 4 in row 2, in both in row 3.
        /// </summary>
        public static string WriteData()
        {
            string path = Path.GetTempFileName();
            // Worked scores: column 0 wins rows 1, 3 and 4 (3 points), column 4 wins rows 2 and 3
            // (2 points), and column 2 wins none.
            File.WriteAllText(path, "0.9 0.1 0.2 0.3 0.4\n0.1 0.2 0.3 0.4 0.8\n0.5 0.2 0.1 0.3 0.5\n0.7 0.1 0.1 0.1 0.1\n");
            return path;
        }

        /// <summary>
        /// A network whose output is the logistic function of its bias alone.
        /// </summary>
        public static INetwork BiasNetwork(double bias)
        {
            return new WeightedSumNetwork(new double[5], bias, new LogisticActivationFunction());
        }

        /// <summary>
        /// Each handler keeps its event arguments so the test can count and inspect them.
        /// </summary>
        List<EvaluatingNetworksEventArgs> evaluating = new List<EvaluatingNetworksEventArgs>();
        List<EvaluatedNetworkEventArgs> evaluated = new List<EvaluatedNetworkEventArgs>();

        void OnEvaluating(object sender, EvaluatingNetworksEventArgs e) { evaluating.Add(e); }
        void OnEvaluated(object sender, EvaluatedNetworkEventArgs e) { evaluated.Add(e); }

        [Fact]
        public void EvaluateNetworksScoresTheColumnThatTheOutputNames()
        {
            RemoteMaxNetworkEvaluator evaluator = new RemoteMaxNetworkEvaluator(5, WriteData());
            evaluator.EvaluatingNetworksEvent += OnEvaluating;
            evaluator.EvaluatedNetworkEvent += OnEvaluated;
            // Output near 0 names column 0; output 1.0 names column 5, kept at column 4.
            List<INetwork> networks = new List<INetwork>(new INetwork[] { BiasNetwork(-10), BiasNetwork(50), null });

            // The null network scores 0; the assertions expect one evaluating event for the whole
            // list and an evaluated event only for the two real networks.
            Assert.Equal(new double[] { 3, 2, 0 }, evaluator.EvaluateNetworks(networks));
            Assert.Single(evaluating);
            Assert.Same(networks, evaluating[0].Networks);
            Assert.Equal(2, evaluated.Count);
            Assert.Equal(2.0, evaluated[1].Fitness);
            // Four rows, one possible point each.
            Assert.Equal("Best possible fitness: 4", evaluator.EvaluatorStateMessage);
        }

        [Fact]
        public void RowWithAnotherNumberOfValuesIsAnError()
        {
            string path = Path.GetTempFileName();
            // The second row has four values, so the constructor throws and names it by its
            // 1-based number.
            File.WriteAllText(path, "0.1 0.2 0.3 0.4 0.5\n0.1 0.2 0.3 0.4\n");
            FormatException e = Assert.Throws<FormatException>(delegate { new RemoteMaxNetworkEvaluator(5, path); });
            Assert.Contains("Row 2", e.Message);
        }

        [Fact]
        public void AsyncEvaluationFloorsNullAndZeroFitness()
        {
            AsyncEvaluation evaluation = new AsyncEvaluation(new RemoteMaxNetworkEvaluator(5, WriteData()));
            // Output 0.5 names column 2, which never holds a row's largest value.
            List<INetwork> networks = new List<INetwork>(new INetwork[] { null, BiasNetwork(0), BiasNetwork(-10) });

            // IDs come back in order; null and zero fitness are raised to the 0.00001 floor, while
            // the bias -10 network keeps its 3.
            evaluation.Evaluate(new int[] { 7, 8, 9 }, networks, 0.00001);

            Assert.Equal(new int[] { 7, 8, 9 }, evaluation.IDs);
            Assert.Equal(new double[] { 0.00001, 0.00001, 3 }, evaluation.Fitness);
        }
    }
}
