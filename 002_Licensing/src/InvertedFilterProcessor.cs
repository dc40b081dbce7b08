/*
 * Computes receiver transfer functions for one input port by combining that port's inverted input
 * filter with the supplied transfer function. CalculateLevels keeps the model as a route set and
 * takes the project from its first session. It then finds the port whose id matches the input and
 * uses that port's position to pick the inverted filter. The product goes to the project's
 * Configure, which fills one result per receiver.
 */
using System;
using System.Linq;
using S4.Core;
using Signals;
using S4.SignalNetwork.Objects.Interfaces;
using ProcessorArrays;
using Geometry;

namespace Licensing
{
    internal class InvertedFilterProcessor : ILevelCalculator
    {
        private readonly IRouteSource invertedInputFilters;

        private IRouteSet routeSet;

        public InvertedFilterProcessor(IRouteSource invertedInputFilters)
        {
            ArgumentGuard.ThrowIfNullNamed(invertedInputFilters, nameof(invertedInputFilters));

            this.invertedInputFilters = invertedInputFilters;
        }

        public TransferFunction[] CalculateLevels(IChannelGroupModel model, IReceiverPoint[] receivers, Tuple<ObjectId, TransferFunction> input)
        {
            // The model must implement IRouteSet; the cast is kept in a field because GetProject
            // and Compute read it later in this call.
            this.routeSet = model as IRouteSet;

            IAudioProject project = this.GetProject();

            Input connection = FindConnection(input, project);

            int index = GetConnectionIndex(project, connection);

            TransferFunction filter = this.CreateFilter(input, index);

            return this.Compute(receivers, project, connection, filter);
        }

        private TransferFunction[] Compute(IReceiverPoint[] receivers, IAudioProject project, Input connection, TransferFunction filter)
        {
            TransferFunction[] results = new TransferFunction[receivers.Length];

            double[] levels = new double[receivers.Length];

            // Configure also fills the levels array, but only the results leave this method.
            project.Configure(connection, receivers.Select(receiver => receiver.Position).ToArray(), filter, this.routeSet.Scope.Baseline, true, results, levels);

            return results;
        }

        private TransferFunction CreateFilter(Tuple<ObjectId, TransferFunction> input, int index)
        {
            // Inverted filters are picked by port position, so their order must follow the
            // processor's InputPorts.
            var filter = new TransferFunction(this.invertedInputFilters.Routes[index]);
            filter.Multiply(input.Item2);
            return filter;
        }

        private static int GetConnectionIndex(IAudioProject project, Input connection)
        {
            return ((IProcessor)project).InputPorts.IndexOf(connection);
        }

        private static Input FindConnection(Tuple<ObjectId, TransferFunction> input, IAudioProject project)
        {
            // Single throws unless exactly one port has the input's id.
            return ((IProcessor)project).InputPorts.Single(connection => connection.Id == input.Item1);
        }

        private IAudioProject GetProject()
        {
            return this.routeSet.Sessions.First().Parent;
        }
    }
}
