using System;
using System.Linq;
using S4.Core.Data.Objects;

namespace s4sogll
{
    /// <summary>
    /// The filter an input of an element is set to (Selected), one of those the input offers; null when it offers none.
    /// </summary>
    public class SampleFilterChoice
    {
        private readonly InputDefinition input;
        private readonly Action changed;

        public SampleFilterChoice(InputDefinition input, Action changed)
        {
            this.input = input;
            this.changed = changed;
            Selected = input.Filters.Values.FirstOrDefault();
        }

        public InputFilter Selected { get; private set; }

        internal void CopyFrom(SampleFilterChoice other)
        {
            Selected = other.Selected;
        }

        /// <summary>
        /// The change that sets the input to <paramref name="filter"/>, which must be one the input offers.
        /// </summary>
        public Record ChangeTo(InputFilter filter)
        {
            if (filter == null || !input.Filters.Values.Contains(filter))
                throw new ArgumentException("The input " + input.Name + " offers no such filter.", nameof(filter));
            return new Record(extent =>
            {
                Selected = filter;
                changed();
            });
        }
    }
}
