/*
 * Pairs an input configuration with a list of input filters as a read-only holder. The constructor
 * stores both references as given, with no null checks, and the internal properties return them.
 */
namespace Licensing
{
    using System.Collections.Generic;
    using s4sogll;

    internal class SpeakerFilters
    {
        private readonly InputConfiguration channel;
        private readonly IList<InputFilter> filters;

        internal SpeakerFilters(InputConfiguration channel, IList<InputFilter> filters)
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

        internal IList<InputFilter> Filters
        {
            get
            {
                return this.filters;
            }
        }
    }
}
