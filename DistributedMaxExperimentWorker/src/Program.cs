/*
 * Hosts a network evaluator for remote callers: it opens a TCP channel, publishes one evaluator
 * object under a fixed name, waits for Enter, then withdraws the object and closes the channel.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using ParaSharpNeatLib;
using SharpNeatLib.Experiments;

namespace DistributedMaxExperimentWorker
{
    class Program
    {
        static void Main(string[] args)
        {
            TcpChannel channel = new TcpChannel(51050);
            ChannelServices.RegisterChannel(channel, false);
            // The first command-line argument, if any, replaces the built-in data file path.
            RemoteNetworkEvaluator svc = new RemoteMaxNetworkEvaluator(5, args.Length > 0 ? args[0] : "C:\\temp\\SharpNEAT_1_04_Src_Bin\\SharpNeat\\src\\DistributedMaxExperimentWorker\\testdata.txt");
            RemotingServices.Marshal(svc, "RemoteNetworkEvaluator");
            System.Console.WriteLine("Worker has published its " + svc.ToString() + "\n");
            System.Console.WriteLine("Press enter to exit.");
            System.Console.ReadLine();

            // Undoes the publishing and then the channel registration, in the reverse order of
            // setup.
            RemotingServices.Disconnect(svc);
            ChannelServices.UnregisterChannel(channel);
        }
    }
}
