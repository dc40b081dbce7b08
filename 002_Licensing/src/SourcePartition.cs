/*
 * Splits a list of filter conditions by IsSpl: conditions with IsSpl set go to FlaggedItems and
 * the rest go to StandardItems, each list keeping the input order.
 */
namespace Licensing
{
    using System.Collections.Generic;

    internal class SourcePartition
    {
        public List<FilterCondition> StandardItems { get; private set; }
        public List<FilterCondition> FlaggedItems { get; private set; }

        public SourcePartition(List<FilterCondition> conditions)
        {
            StandardItems = new List<FilterCondition>();
            FlaggedItems = new List<FilterCondition>();

            // A null list throws when enumerated; an empty one leaves both lists empty.
            foreach (FilterCondition item in conditions)
            {
                if (item.IsSpl)
                {
                    FlaggedItems.Add(item);
                    continue;
                }

                StandardItems.Add(item);
            }
        }

    }
}
