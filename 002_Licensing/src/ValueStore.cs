/*
 * Keeps one data list per source group in memory; Store replaces any earlier list for the group,
 * and Load throws KeyNotFoundException for a group never stored.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal class ValueStore : IDataMapper
    {
        public void Store(ISourceGroup group, IList<double> data)
        {
            values[group] = data;
        }

        public IList<double> Load(ISourceGroup group)
        {
            return values[group];
        }


        private readonly Dictionary<ISourceGroup, IList<double>> values = new Dictionary<ISourceGroup, IList<double>>();
    }
}
