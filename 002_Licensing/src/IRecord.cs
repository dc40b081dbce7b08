/*
 * A query result item together with a flag for whether it is a linear sub-array.
 */
namespace Licensing
{
    internal interface IRecord
    {
        s4sy.IQueryResult Item { get; }
        bool IsLinearSubArray { get; }
    }
}
