/*
 * Carries a list of transfer-function channels, a list of values and a validity mark, and can
 * absorb another batch. The lists are kept as passed in, not copied, so Merge changes the caller's
 * lists and they must accept Add.
 */
using System.Collections.Generic;
using Signals;

namespace Licensing
{
    public class GeometryBatch
    {
        private readonly IList<TransferFunction> channels;
        private readonly IList<double> values;
        private bool isValid;
        public GeometryBatch(IList<TransferFunction> channels, IList<double> values, bool isValid)
        {
            this.channels = channels;
            this.IsValid = isValid;
            this.values = values;
        }
        public IList<TransferFunction> Channels
        {
            get
            {
                return this.channels;
            }
        }
        public bool IsValid
        {
            get
            {
                return this.isValid;
            }
            private set
            {
                this.isValid = value;
            }
        }
        public IList<double> Values
        {
            get
            {
                return this.values;
            }
        }
        /// <summary>
        /// Invalidity is sticky: if either batch is invalid, this one is marked invalid and nothing
        /// is appended. Otherwise other's values and then its channels are added after this batch's
        /// own, and other is left unchanged. Once IsValid is false it never returns to true.
        /// </summary>
        public void Merge(GeometryBatch other)
        {
            if (!this.IsValid || !other.IsValid)
            {
                this.IsValid = false;
                return;
            }
            foreach (double current in other.values)
            {
                this.values.Add(current);
            }
            foreach (TransferFunction current in other.channels)
            {
                this.channels.Add(current);
            }
        }
    }
}
