namespace Licensing
{
    using System.Collections.Generic;
    using s4sogll;

    /// <summary>
    /// Pairs a channel with the filter presets offered for it.
    /// </summary>
    internal class SpeakerFilters
    {
        private readonly psbf channel;
        private readonly IList<psbk> filters;

        internal SpeakerFilters(psbf channel, IList<psbk> filters)
        {
            this.channel = channel;
            this.filters = filters;
        }

        internal psbf Channel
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
