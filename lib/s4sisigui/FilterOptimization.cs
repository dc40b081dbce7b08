using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using S4.Core;
using S4.SignalNetwork.Objects.Interfaces;
using Signals;

namespace s4sisigui
{
    /// <summary>
    /// One optimisation run, in the background: for each route of each channel it works out the
    /// responses at the receivers and gives the route a filter that flattens their mean magnitude
    /// to its mean over frequency. The filters are left in the results once all routes are done;
    /// <see cref="Stop"/> stops the run and leaves no results.
    /// </summary>
    public class FilterOptimization : IOptimizationRun
    {
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

        public FilterOptimization(IReceiverSelector receivers, ILevelMeasure channels, IChannelGroupModel model, ILevelCalculator calculator, IOptimizationResults results)
        {
            IReceiverPoint[] points = receivers.Receivers.Select(receiver => (IReceiverPoint)new ReceiverPoint(receiver.Location)).ToArray();
            CancellationToken token = cancellation.Token;
            Task.Run(() =>
            {
                Run(points, channels, model, calculator, results, token);
                Action listeners;
                lock (cancellation)
                {
                    done = !token.IsCancellationRequested;
                    listeners = done ? finished : null;
                }
                listeners?.Invoke();
            }, token);
        }

        private Action finished;
        private bool done;

        /// <summary>
        /// Raised once the run has left its results; a listener that comes after the end (the run starts here, before
        /// the window's binder listens) is told at once.
        /// </summary>
        public event Action Finished
        {
            add
            {
                bool late;
                lock (cancellation)
                {
                    finished += value;
                    late = done;
                }
                if (late)
                {
                    value();
                }
            }
            remove
            {
                lock (cancellation)
                {
                    finished -= value;
                }
            }
        }

        public void Stop()
        {
            cancellation.Cancel();
        }

        private static void Run(IReceiverPoint[] points, ILevelMeasure channels, IChannelGroupModel model, ILevelCalculator calculator, IOptimizationResults results, CancellationToken token)
        {
            Dictionary<ObjectId, IOptimizedFilter> filters = new Dictionary<ObjectId, IOptimizedFilter>();
            foreach (SourceChannel channel in channels.Channels)
            {
                foreach (ILevelRoute route in channel.Routes)
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    TransferFunction[] responses = calculator.CalculateLevels(model, points, Tuple.Create(route.Identifier, route.Weights));
                    filters[route.Identifier] = new OptimizedFilter(Flatten(route.Weights, responses));
                }
            }

            if (!token.IsCancellationRequested)
            {
                results.Results = filters;
            }
        }

        /// <summary>
        /// Scales each frequency of the weights by the mean magnitude over all frequencies divided by
        /// that frequency's mean magnitude at the receivers; a frequency that reaches no receiver
        /// keeps its weight.
        /// </summary>
        internal static TransferFunction Flatten(TransferFunction weights, TransferFunction[] responses)
        {
            double[] magnitudes = new double[weights.Length];
            for (int index = 0; index < magnitudes.Length; index++)
            {
                magnitudes[index] = responses.Length == 0 ? 0 : responses.Average(response => response[index].Magnitude);
            }

            double[] reached = magnitudes.Where(magnitude => magnitude > 0).ToArray();
            double target = reached.Length == 0 ? 0 : reached.Average();
            TransferFunction filter = new TransferFunction(weights);
            for (int index = 0; index < magnitudes.Length; index++)
            {
                if (magnitudes[index] > 0)
                {
                    filter[index] = weights[index] * (target / magnitudes[index]);
                }
            }

            return filter;
        }
    }
}
