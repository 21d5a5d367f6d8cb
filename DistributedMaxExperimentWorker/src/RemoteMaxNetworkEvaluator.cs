using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ParaSharpNeatLib;
using SharpNeatLib.NeuralNetwork;

namespace SharpNeatLib.Experiments
{
    /// <summary>
    /// Evaluates networks on the Max task: a network reads N input values
    /// and its single output names the column that holds the largest of them.
    /// </summary>
    public class RemoteMaxNetworkEvaluator : RemoteNetworkEvaluator
    {
        int inputCount;
        List<double[]> rows = new List<double[]>();

        /// <summary>
        /// Read the rows of the data file: one row a line, N values separated by single spaces.
        /// </summary>
        /// <param name="inputCount">N, the number of values in a row</param>
        /// <param name="dataFile">Path of the data file</param>
        public RemoteMaxNetworkEvaluator(int inputCount, string dataFile)
        {
            this.inputCount = inputCount;
            string[] lines = File.ReadAllLines(dataFile);
            for (int i = 0; i < lines.Length; i++)
            {
                string[] values = lines[i].Split(' ');
                if (values.Length != inputCount)
                    throw new FormatException("Row " + (i + 1) + " of " + dataFile + " has " +
                        values.Length + " values; " + inputCount + " expected.");

                double[] row = new double[inputCount];
                for (int j = 0; j < inputCount; j++)
                    row[j] = double.Parse(values[j], CultureInfo.InvariantCulture);
                rows.Add(row);
            }
        }

        /// <summary>
        /// One point for each row where the column named by the output holds the row's largest value.
        /// </summary>
        public override double EvaluateNetwork(INetwork network)
        {
            double fitness = 0.0;
            foreach (double[] row in rows)
            {
                network.ClearSignals();
                network.SetInputSignals(row);
                network.MultipleSteps(2);
                int column = Math.Min((int)Math.Floor(network.GetOutputSignal(0) * inputCount), inputCount - 1);

                double largest = row[0];
                for (int j = 1; j < inputCount; j++)
                    largest = Math.Max(largest, row[j]);
                if (row[column] == largest)
                    fitness += 1.0;
            }
            return fitness;
        }

        public override string EvaluatorStateMessage
        {
            get { return "Best possible fitness: " + rows.Count; }
        }

        public override void Initialize()
        {
        }

        public override void Dispose()
        {
        }

        public override string Name
        {
            get { return "Max experiment"; }
        }

        public override string Description
        {
            get { return "The network's single output names which of its " + inputCount + " inputs holds the largest value."; }
        }

        public override string Author
        {
            get { return "Max experiment worker"; }
        }

        public override string Version
        {
            get { return "1.0"; }
        }
    }
}
