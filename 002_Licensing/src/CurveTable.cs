/*
 * Holds a fixed array of labeled values with name, source and target strings, and maps a number to
 * the position of the entry whose value is closest to it.
 */
using System;
using System.Linq;

namespace Licensing {
    internal class CurveTable : IPatchResolver
    {
        private readonly Units2.LabeledValue[] routes;
        private readonly string name;
        private readonly string source;
        private readonly string target;

        public CurveTable(string target, string source, Units2.LabeledValue[] routes, string name)
        {
            this.routes = routes;
            this.target = target;
            this.source = source;
            this.name = name;
        }
        public Units2.LabeledValue[] Routes
        {
            get { return this.routes; }
        }
        public string Name
        {
            get { return this.name; }
        }
        public string Source
        {
            get { return this.source; }
        }
        public string Target
        {
            get { return this.target; }
        }
        /// <summary>
        /// Pairs each route with its array position and picks the pair with the smallest absolute
        /// difference. Example: values 0, 10, 20 and input 12 give distances 12, 2, 8, so index 1.
        /// </summary>
        public int GetIndex(double value)
        {
            return Validation.EnumerableExtensions.MinBy<IndexAnglePair<int, Units2.LabeledValue>, double>(
                this.Routes.Select((item, position) => new IndexAnglePair<int, Units2.LabeledValue>(position, item)),
                pair => Math.Abs(pair.Angle.Value - value)).Index;
        }
    }
}
