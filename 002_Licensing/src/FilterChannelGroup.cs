/*
 * Builds a single source channel that carries one level route per input port of a signal
 * processor. The constructor validates and stores its five dependencies. It then maps each input
 * port to a route from the route factory; all routes share the same sound source and metrics and
 * differ only by port id. The routes and the sound source's label go to the channel factory, and
 * the resulting channel becomes the only entry of Channels.
 */
using System.Collections.Generic;
using System.Linq;
using BRASATRA.ObjectModel.Interfaces;
using S4.Core.Data.Objects;
using ProcessorArrays;
using S4.SignalNetwork.Objects.Interfaces;
using Geometry;

namespace Licensing
{
    internal class FilterChannelGroup : Agents.DataObject, ILevelMeasure, Agents.IWorkItem
    {
        private readonly IProcessor signalProcessor;

        private readonly ISoundSourceItem legacySoundSource;

        private readonly IMetrics calculationSettings;

        private readonly IRouteFactory2 filterChannelFactory;

        private readonly IChannelFactory filterChannelGroupFactory;

        private IList<SourceChannel> channels;

        public FilterChannelGroup(IProcessor signalProcessor, ISoundSourceItem legacySoundSource, IMetrics calculationSettings, IRouteFactory2 filterChannelFactory, IChannelFactory filterChannelGroupFactory)
            : base(DataObjectType.DataObject)
        {
            // Validation runs first, so a null dependency throws before any field is set or any
            // route is built.
            ValidateArguments(signalProcessor, legacySoundSource, calculationSettings, filterChannelFactory, filterChannelGroupFactory);

            this.filterChannelGroupFactory = filterChannelGroupFactory;

            this.filterChannelFactory = filterChannelFactory;

            this.calculationSettings = calculationSettings;

            this.legacySoundSource = legacySoundSource;

            this.signalProcessor = signalProcessor;

            // CreateRoutes returns a deferred LINQ query, so routes are built when the channel
            // factory enumerates it, and again on each further enumeration. This call therefore
            // needs the processor, route factory, sound source and settings to be assigned first.
            var routes = this.CreateRoutes();
            this.CreateChannels(routes);
        }

        public IList<SourceChannel> Channels
        {
            get
            {
                return this.channels;
            }

            private set
            {
                this.channels = value;
            }
        }

        private void CreateChannels(IEnumerable<ILevelRoute> routes)
        {
            // The list is created fresh on each call: one processor with three ports gives one
            // channel holding three routes.
            this.Channels = new List<SourceChannel>();
            var channel = this.filterChannelGroupFactory.Create(routes, this.legacySoundSource.Label);
            this.Channels.Add(channel);
        }

        private IEnumerable<ILevelRoute> CreateRoutes()
        {
            return this.signalProcessor.InputPorts.Select(connection => this.CreateRoute(connection));
        }

        private ILevelRoute CreateRoute(Input connection)
        {
            return this.filterChannelFactory.CreateRoute(this.legacySoundSource, this.calculationSettings, connection.Id);
        }

        private static void ValidateArguments(IProcessor signalProcessor, ISoundSourceItem legacySoundSource, IMetrics calculationSettings, IRouteFactory2 filterChannelFactory, IChannelFactory filterChannelGroupFactory)
        {
            ArgumentGuard.ThrowIfNullNamed(signalProcessor, nameof(signalProcessor));
            ArgumentGuard.ThrowIfNullNamed(legacySoundSource, nameof(legacySoundSource));
            ArgumentGuard.ThrowIfNullNamed(calculationSettings, nameof(calculationSettings));
            ArgumentGuard.ThrowIfNullNamed(filterChannelFactory, nameof(filterChannelFactory));
            ArgumentGuard.ThrowIfNullNamed(filterChannelGroupFactory, nameof(filterChannelGroupFactory));
        }
    }
}
