using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core.Data.Objects;

namespace s4sogll
{
    /// <summary>
    /// How an element (TimedSample) is fed: the input configuration chosen of its definition's (Configuration) and one
    /// filter set per input of it (Sets), each set to one of the filters that input offers. Changes are
    /// handed out as Records for the project's ObjectExtent to apply.
    /// </summary>
    public class SampleFilterBank
    {
        private readonly Action changed;

        public SampleFilterBank(InputConfiguration configuration, Action changed)
        {
            this.changed = changed;
            Select(configuration);
        }

        public InputConfiguration Configuration { get; private set; }

        public IList<SampleFilterSet> Sets { get; private set; }

        /// <summary>
        /// The change that feeds the element through <paramref name="configuration"/>; its inputs start at their first filters.
        /// </summary>
        public Record ChangeTo(InputConfiguration configuration)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(configuration, nameof(configuration));
            return new Record(extent =>
            {
                Select(configuration);
                changed();
            });
        }

        /// <summary>
        /// Takes the input configuration and the filters chosen of <paramref name="other"/>, a bank of the same definition.
        /// </summary>
        internal void CopyFrom(SampleFilterBank other)
        {
            Select(other.Configuration);
            for (int index = 0; index < Sets.Count; index++)
                Sets[index].Filter.CopyFrom(other.Sets[index].Filter);
        }

        private void Select(InputConfiguration configuration)
        {
            Configuration = configuration;
            Sets = configuration == null ? new List<SampleFilterSet>() : configuration.Inputs.Select(input => new SampleFilterSet(input, changed)).ToList();
        }
    }
}
