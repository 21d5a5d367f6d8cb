/*
 * Checks DistributedPopulationEvaluator against real workers. The first test starts the worker
 * program as a separate mono process on a temporary data file and compares each genome's fitness
 * with a local RemoteMaxNetworkEvaluator run on the same file. The other two run Worker<T>.Main in
 * a separate AppDomain through WorkerHost<T>, whose console input blocks until Stop. All three
 * share one static evaluator, so its evaluation count carries over between tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ParaSharpNeatLib;
using SharpNeatLib.Evolution;
using SharpNeatLib.Experiments;
using SharpNeatLib.NeuralNetwork;
using Xunit;

namespace ParaSharpNeatLib.Tests
{
    /// <summary>
    /// Evaluations over TCP port 51050, one after another. The evaluator registers the
    /// AppDomain's one "tcp" channel, so all of them share it.
    /// </summary>
    public class DistributedPopulationEvaluatorTests
    {
        /// <summary>
        /// Both host entries name the same machine; being static, the evaluator is created once for
        /// all tests.
        /// </summary>
        static DistributedPopulationEvaluator evaluator = new DistributedPopulationEvaluator(
            new LogisticActivationFunction(), new List<string>(new string[] { "localhost", "localhost" }));

        /// <summary>
        /// Four genomes: zero weights with bias -10 give an output near 0 (column 0), bias 50 gives
        /// 1.0 (column 5, clamped to 4), bias 0 gives 0.5 (column 2, which scores nothing on the
        /// test data), and the last weighs its inputs.
        /// </summary>
        static Population NewPopulation()
        {
            GenomeList genomes = new GenomeList();
            genomes.Add(new WeightedSumGenome(new double[5], -10));
            genomes.Add(new WeightedSumGenome(new double[5], 50));
            genomes.Add(new WeightedSumGenome(new double[5], 0));
            genomes.Add(new WeightedSumGenome(new double[] { 4, -2, 0, 1, 3 }, -2));
            return new Population(genomes);
        }

        [Fact]
        public void WorkerProgramEvaluatesThePopulationInTwoParts()
        {
            string data = RemoteMaxNetworkEvaluatorTests.WriteData();
            ProcessStartInfo start = new ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DistributedMaxExperimentWorker.exe") + "\" \"" + data + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            Process worker = Process.Start(start);
            try
            {
                string line;
                // Skips output until the worker prints its prompt; a null line means the process
                // ended first, and the assertion below then fails.
                do line = worker.StandardOutput.ReadLine(); while (line != null && line != "Press enter to exit.");
                Assert.NotNull(line);
                Population pop = NewPopulation();
                // Taken before the run because earlier tests may already have added to the shared
                // count; four genomes add four.
                ulong countBefore = evaluator.EvaluationCount;

                evaluator.EvaluatePopulation(pop, null);

                RemoteMaxNetworkEvaluator local = new RemoteMaxNetworkEvaluator(5, data);
                foreach (IGenome genome in pop.GenomeList)
                {
                    // Expected scores are floored at 0.00001, so the bias-0 genome, which scores
                    // 0, expects 0.00001.
                    double expected = Math.Max(local.EvaluateNetwork(genome.Decode(new LogisticActivationFunction())), 0.00001);
                    Assert.Equal(expected, genome.Fitness);
                    Assert.Equal(expected, genome.TotalFitness);
                    Assert.Equal(1, genome.EvaluationCount);
                }
                Assert.Equal(countBefore + 4, evaluator.EvaluationCount);
            }
            finally
            {
                // In finally so the prompt is answered and the process exits even when an
                // assertion fails; it gets 20 seconds.
                worker.StandardInput.WriteLine();
                Assert.True(worker.WaitForExit(20000));
            }
        }

        /// <summary>
        /// Runs the body while Worker&lt;T&gt;.Main serves in its own AppDomain.
        /// </summary>
        static void WithWorker<T>(ThreadStart body) where T : RemoteNetworkEvaluator, new()
        {
            AppDomain domain = AppDomain.CreateDomain("worker", null, AppDomain.CurrentDomain.BaseDirectory, null, false);
            // WorkerHost is a MarshalByRefObject, so this is a proxy and Start and Stop run inside
            // the worker domain.
            WorkerHost<T> host = (WorkerHost<T>)domain.CreateInstanceAndUnwrap(
                typeof(WorkerHost<T>).Assembly.FullName, typeof(WorkerHost<T>).FullName);
            host.Start();
            try
            {
                body();
            }
            finally
            {
                // Main is let return before the domain is unloaded, so the next test starts its
                // worker in a fresh domain.
                host.Stop();
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void CoevolutionEvaluatorPublishedByWorkerGetsTheWholeNetworkGroup()
        {
            WithWorker<GroupSizeEvaluator>(delegate
            {
                Population pop = NewPopulation();
                // GroupSizeEvaluator scores each network by the size of the group it was given, so
                // 4.0 shows that all four networks reached the worker together.
                evaluator.EvaluatePopulation(pop, null);
                foreach (IGenome genome in pop.GenomeList)
                    Assert.Equal(4.0, genome.Fitness);
            });
        }

        [Fact]
        public void FailureOnAWorkerIsThrownToTheCaller()
        {
            WithWorker<FailingEvaluator>(delegate
            {
                // The InvalidOperationException thrown by FailingEvaluator reaches the caller as
                // the inner exception of a plain Exception.
                Exception e = Assert.Throws<Exception>(delegate { evaluator.EvaluatePopulation(NewPopulation(), null); });
                Assert.IsType<InvalidOperationException>(e.InnerException);
            });
        }
    }

    /// <summary>
    /// A library caller's coevolution evaluator: each network's fitness is the size of its group.
    /// </summary>
    public class GroupSizeEvaluator : RemoteCoevolutionNetworkEvaluator
    {
        List<INetwork> group;
        public override List<INetwork> Networks
        {
            get { return group; }
            set { group = value; }
        }

        public override double EvaluateNetwork(INetwork network)
        {
            // Null when Networks was never set, and then the score is 0.
            return group == null ? 0 : group.Count;
        }

        public override string EvaluatorStateMessage { get { return ""; } }
        public override void Initialize() { }
        public override void Dispose() { }
        public override string Name { get { return "Group size"; } }
        public override string Description { get { return ""; } }
        public override string Author { get { return ""; } }
        public override string Version { get { return ""; } }
    }

    /// <summary>
    /// An evaluator that fails on every network.
    /// </summary>
    public class FailingEvaluator : GroupSizeEvaluator
    {
        /// <summary>
        /// Derives from GroupSizeEvaluator to reuse its members; only scoring changes.
        /// </summary>
        public override double EvaluateNetwork(INetwork network)
        {
            throw new InvalidOperationException("Evaluation failed.");
        }
    }

    /// <summary>
    /// Runs Worker&lt;T&gt;.Main in its own AppDomain, with a console input that
    /// gives Enter only when stopped.
    /// </summary>
    public class WorkerHost<T> : MarshalByRefObject where T : RemoteNetworkEvaluator, new()
    {
        EnterReader input = new EnterReader();
        Thread thread;

        public void Start()
        {
            // Console state belongs to the AppDomain, so this replaces input only for the worker
            // domain.
            Console.SetIn(input);
            thread = new Thread(Run);
            thread.Start();
            // Returns only once Main has reached its first ReadLine.
            input.Waiting.WaitOne();
        }

        void Run()
        {
            Worker<T>.Main(new string[0]);
        }

        public void Stop()
        {
            input.Enter.Set();
            // Stop releases the blocked ReadLine and waits for the thread running Main to end.
            thread.Join();
        }

        class EnterReader : TextReader
        {
            public ManualResetEvent Waiting = new ManualResetEvent(false);
            public ManualResetEvent Enter = new ManualResetEvent(false);

            public override string ReadLine()
            {
                // Both events are manual-reset: Waiting stays signalled for Start, and once Enter
                // is set every later ReadLine returns at once.
                Waiting.Set();
                Enter.WaitOne();
                return "";
            }
        }
    }
}
