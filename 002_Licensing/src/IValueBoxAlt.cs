/*
 * Has the same members as IValueBox but is a separate type.
 */
namespace Licensing
{
    internal interface IValueBoxAlt
    {
        object GetSourceObject();
        void Detach();
    }
}
