namespace Licensing
{
    using System.Collections.Generic;
    using s4sogll;

    /// <summary>
    /// Pairs a channel with the filter presets offered for it.
    /// </summary>
    internal class SpeakerFilters
    {
        private readonly InputConfiguration channel;
        private readonly IList<psbk> filters;

        internal SpeakerFilters(InputConfiguration channel, IList<psbk> filters)
        {
            this.channel = channel;
            this.filters = filters;
        }

        internal InputConfiguration Channel
        {
            get
            {
                return this.channel;
            }
        }

        internal IList<psbk> Filters
        {
            get
            {
                return this.filters;
            }
        }
    }
}
