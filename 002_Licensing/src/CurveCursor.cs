/*
 * Keeps a position in a resolver's Routes array as an index. With a resolver it starts at the
 * route nearest 0. Without one the index is -1 and Position is null. Assigning a new resolver
 * carries the current value across: the value comes from the old route and is matched to the
 * nearest index in the new resolver.
 */
using System;

namespace Licensing {
    internal class CurveCursor : IPatchMarker
    {
        private int index;
        private IPatchResolver resolver;

        public CurveCursor()
        {
            this.resolver = null;
            this.index = -1;
        }
        /// <summary>
        /// The resolver must not be null, since GetIndex is called on it at once.
        /// </summary>
        public CurveCursor(IPatchResolver resolver)
        {
            this.resolver = resolver;
            this.index = this.resolver.GetIndex(0d);
        }
        public Units2.LabeledValue Position
        {
            get
            {
                if (this.resolver == null || this.index < 0) {
                    return null;
                }
                return this.resolver.Routes[this.index];
            }
        }
        public int Index
        {
            get { return this.index; }
            // Clamps to the route range, e.g. with 5 routes a value of 9 becomes 4 and -3 becomes
            // 0; the resolver must be set.
            set { this.index = Math.Max(0, Math.Min(this.resolver.Routes.Length - 1, value)); }
        }
        public IPatchResolver Resolver
        {
            get { return this.resolver; }
            set
            {
                // Re-assigning the same resolver keeps the index untouched.
                if (this.resolver == value) {
                    return;
                }
                Units2.LabeledValue current = this.Position;
                // With no current position the lookup in the new resolver uses 0.
                double angle = current != null ? current.Value : 0d;
                this.resolver = value;
                if (this.resolver != null) {
                    this.index = this.resolver.GetIndex(angle);
                }
            }
        }
        public IPatchMarker Clone()
        {
            return new CurveCursor { resolver = this.resolver, index = this.index };
        }
        /// <summary>
        /// Replaces the index with the nearest route to value; unlike the Index setter no clamp is
        /// applied here.
        /// </summary>
        public void Shift(double value)
        {
            this.index = Units2.LabeledValue.FindNearestIndex(value, this.resolver.Routes);
        }
    }
}
