using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;

namespace ParaSharpNeatLib
{
	public class Worker<T> where T : RemoteNetworkEvaluator, new()
	{

		/// <summary>
		/// The main entry point for running the network evaluator remotely.
		/// </summary>
		/// <param name="args">No arguments needed.</param>
		public static void  Main(string[] args)
		{
			TcpChannel channel = new TcpChannel(51050);
			ChannelServices.RegisterChannel(channel, false);

			RemoteNetworkEvaluator evaluator = new T();
			// Publishes this single instance as "RemoteNetworkEvaluator"; clients need that name
			// and port 51050, and every remote call shares its state.
			System.Runtime.Remoting.RemotingServices.Marshal(evaluator, "RemoteNetworkEvaluator");

			Console.WriteLine("Worker has published its " + evaluator.ToString() + "\n");

			// Wait for enter to kill the worker application.
			Console.WriteLine("Press enter to exit.");
			// Keep Console app running.

			Console.ReadLine();

			// Withdraw the published object before closing its channel.
			RemotingServices.Disconnect(evaluator);
			ChannelServices.UnregisterChannel(channel);

		}
	}
}
