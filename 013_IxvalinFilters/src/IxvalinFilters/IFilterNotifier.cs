/*
 * Declares a single Notify operation that receives a text message.
 */
namespace IxvalinFilters
{
    internal interface IFilterNotifier
    {
        void Notify(string text);
    }
}
