/*
 * Declares Start and Stop operations that take no arguments and return nothing.
 */
namespace IxvalinFilters
{
    internal interface ILifecycle
    {
        void Start();
        void Stop();
    }
}
