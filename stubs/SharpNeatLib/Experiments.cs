// Stand-in for the SharpNeatLib library (namespace SharpNeatLib.Experiments), which no
// registry serves: only the interface that ParaSharpNeatLib's evaluators implement.
using SharpNeatLib.NeuralNetwork;

namespace SharpNeatLib.Experiments
{
    /// <summary>
    /// Gives a network its fitness.
    /// </summary>
    public interface INetworkEvaluator
    {
        double EvaluateNetwork(INetwork network);
        string EvaluatorStateMessage { get; }
    }
}
