/*
 * Scores a population by splitting its decoded networks across remote evaluators, one per host,
 * and running each share asynchronously. The constructor keeps a proxy, a reusable AsyncEvaluation
 * and a matching delegate per host at the same index in three parallel lists. EvaluatePopulation
 * starts one delegate call per contiguous part and then polls shared counters that
 * EvaluationComplete advances as it writes fitness back by genome index.
 */
using System;
using System.Collections.Generic;
using SharpNeatLib.NeuralNetwork;
using SharpNeatLib.Evolution;
using System.Threading;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;

namespace ParaSharpNeatLib
{
    /// <summary>
    /// Population evaluator that evaluates the networks on a number of computers.
    /// </summary>
    public class DistributedPopulationEvaluator : IPopulationEvaluator
    {
        protected IActivationFunction activationFn;
        protected List<RemoteNetworkEvaluator> networkEvaluatorList = new List<RemoteNetworkEvaluator>();
        protected long evaluationCount;
        protected Population population;
        /// <summary>
        /// Entry i belongs to networkEvaluatorList[i] and evals[i]; each delegate is bound to that
        /// AsyncEvaluation's Evaluate.
        /// </summary>
        protected List<EvaluateDelegate> runEvaluateDelegate = new List<EvaluateDelegate>();
        protected List<AsyncEvaluation> evals = new List<AsyncEvaluation>();
        /// <summary>
        /// Genomes whose part threw during the current call; reset at the start of each
        /// EvaluatePopulation so the polling loop can still end.
        /// </summary>
        protected long failedCount;
        protected Exception evaluationError;

        public DistributedPopulationEvaluator(IActivationFunction activationFn, List<string> nodes)
        {
            this.activationFn = activationFn;

            TcpChannel channel = new TcpChannel();
            // A parameterless TcpChannel is client-only, which is all Activator.GetObject needs to
            // reach the hosts.
            ChannelServices.RegisterChannel(channel, false);

            foreach (string s in nodes)
            {
                // Creates a proxy only; nothing is sent to the host until the first call on it.
                // Each host must serve the object at port 51050.
                RemoteNetworkEvaluator networkEvaluator =
                    (RemoteNetworkEvaluator)Activator.GetObject(
                    typeof(ParaSharpNeatLib.RemoteNetworkEvaluator),
                    "tcp://" + s + ":51050/RemoteNetworkEvaluator");
                this.networkEvaluatorList.Add(networkEvaluator);

                AsyncEvaluation eval = new AsyncEvaluation(networkEvaluator);
                evals.Add(eval);
                runEvaluateDelegate.Add(new EvaluateDelegate(eval.Evaluate));
            }
        }

        public bool BestIsIntermediateChampion
        {
            get { return false; }
        }

        public void EvaluatePopulation(Population pop, EvolutionAlgorithm ea)
        {
            this.population = pop;
            evaluationError = null;
            Interlocked.Exchange(ref failedCount, 0);

            int sizeGenomes = pop.GenomeList.Count;
            // evaluationCount is cumulative across calls, so completion is measured from this
            // snapshot.
            long startCount = Interlocked.Read(ref evaluationCount);

            List<INetwork> networks = new List<INetwork>();

            foreach (IGenome g in pop.GenomeList)
            {
                networks.Add(g.Decode(activationFn));
            }

            foreach (RemoteNetworkEvaluator re in this.networkEvaluatorList)
            {
                // Coevolution evaluators receive the full generation before any part is scored.
                if (re.Coevolution)
                {
                    re.Networks = networks;
                }
            }

            //split network list evenly between computers
            int genomesPart = networks.Count / this.networkEvaluatorList.Count;
            int idStart = 0;
            // Split example: 10 networks over 3 hosts gives genomesPart 3 and remainder 1, so the
            // parts are ids 0-3, 4-6 and 7-9; the first remainder hosts each take one extra.
            int remainingGenomesPart = networks.Count % this.networkEvaluatorList.Count;
            int end;

            int[] ids;
            List<INetwork> n_part;

            for (int i = 0; i < this.networkEvaluatorList.Count; i++)
            {
                end = idStart + genomesPart;
                if (i < remainingGenomesPart)
                {
                    end = end + 1;
                }

                n_part = networks.GetRange(idStart, end - idStart);
                ids = new int[end - idStart];
                int pos = 0;
                for (; idStart < end; idStart++)
                {
                    ids[pos] = idStart;
                    pos++;
                }
                lock (this.runEvaluateDelegate)
                {
                    // Runs the delegate on a thread-pool thread, with EvaluationComplete as its
                    // callback; 0.00001 is the floor AsyncEvaluation applies to every fitness,
                    // null networks included.
                    this.runEvaluateDelegate[i].BeginInvoke(ids, n_part,
                        0.00001,
                        new AsyncCallback(EvaluationComplete), null);
                }
            }

            // Waits until successes since the snapshot plus failures cover every genome; there is
            // no timeout, so a part that never returns blocks here.
            while ((Interlocked.Read(ref evaluationCount) - startCount + Interlocked.Read(ref failedCount) < sizeGenomes))
            {
                Thread.Sleep(1000);
            }
            // Only one stored worker error is wrapped, and only after every part has been
            // accounted for.
            if (evaluationError != null)
                throw new Exception("Evaluating networks on a worker failed.", evaluationError);
        }

        public ulong EvaluationCount
        {
            get { return (ulong)evaluationCount; }
        }

        public string EvaluatorStateMessage
        {
            get { return "Evaluations performed: " +
                Interlocked.Read(ref evaluationCount); }
        }

        public bool SearchCompleted
        {
            get { return false; }
        }

        private void EvaluationComplete(IAsyncResult ar)
        {

            AsyncResult result = (AsyncResult)ar;
            EvaluateDelegate del = (EvaluateDelegate)result.AsyncDelegate;

            AsyncEvaluation eval;
            try
            {
                eval = del.EndInvoke(ar);
            }
            catch (Exception e)
            {
                // Thrown to the caller of EvaluatePopulation once all parts are back.
                evaluationError = e;
                // Counts the whole part as failed so the polling loop can finish; those genomes
                // keep their earlier fitness.
                Interlocked.Add(ref failedCount, ((AsyncEvaluation)del.Target).IDs.Length);
                return;
            }

            // Callbacks can run at the same time on different threads, so population writes are
            // serialized on the population object.
            lock (this.population)
            {
                for (int i = 0; i < eval.IDs.Length; i++)
                {
                    IGenome gen = this.population.GenomeList[eval.IDs[i]];
                    gen.Fitness = eval.Fitness[i];
                    gen.TotalFitness += gen.Fitness;
                    gen.EvaluationCount++;
                }
            }

            Interlocked.Add(ref evaluationCount, eval.IDs.Length);
        }

        protected delegate AsyncEvaluation EvaluateDelegate(int[] ids, List<INetwork> networks, double minGenomeFitness);
    }
}
