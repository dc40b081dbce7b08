/*
 * Resamples each route of another route source onto the target frequency context, keeping the
 * routes in order. All arguments are checked for null before anything is stored. The routes are
 * resampled once in the constructor, after the resampler and target are assigned, because Resample
 * reads both fields.
 */
using System.Collections.Generic;
using System.Linq;
using Signals;
using Geometry;

namespace Licensing
{
    internal class ResamplingFilterSet : IRouteSource
    {
        private readonly SignalContext targetFrequencies;

        private readonly ITransferFunctionResampler transferFunctionResampler;

        private IList<TransferFunction> routes;

        public ResamplingFilterSet(IRouteSource inputFilters, ITransferFunctionResampler transferFunctionResampler, SignalContext targetFrequencies)
        {
            ArgumentGuard.ThrowIfNullNamed(inputFilters, nameof(inputFilters));
            ArgumentGuard.ThrowIfNullNamed(transferFunctionResampler, nameof(transferFunctionResampler));
            ArgumentGuard.ThrowIfNullNamed(targetFrequencies, nameof(targetFrequencies));

            this.transferFunctionResampler = transferFunctionResampler;

            this.targetFrequencies = targetFrequencies;

            this.Routes = inputFilters.Routes.Select(route => this.Resample(route)).ToList();
        }

        public IList<TransferFunction> Routes
        {
            get
            {
                return this.routes;
            }

            private set
            {
                this.routes = value;
            }
        }

        private TransferFunction Resample(TransferFunction route)
        {
            double scale;

            // The resampler also reports a scale through its out parameter; that value is
            // discarded, and only the resampled function is kept.
            return this.transferFunctionResampler.Resample(route, this.targetFrequencies, out scale);
        }
    }
}
