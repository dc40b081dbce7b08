/*
 * Implements IPipeline with no effect: Validate reports false, Load adds no records and Bind
 * leaves the spectra unchanged. Settings returns a clone of the given channel.
 */
using System.Collections.Generic;
using S4.Core.Data.Objects;
using Signals;
using s4sogll;

namespace Licensing
{
    internal class NullSpectrumAdjuster : IPipeline
    {
        private readonly Channel settings;

        public Channel Settings
        {
            get { return settings; }
        }

        public NullSpectrumAdjuster(Channel settings)
        {
            this.settings = ((Channel)settings).Clone();
        }

        public bool Validate()
        {
            return false;
        }

        public void Load(List<Record> records)
        {
        }

        public void Bind(IList<TransferFunction> spectra)
        {
        }
    }
}
