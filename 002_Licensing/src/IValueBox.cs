/*
 * Gives the source object and can detach from it.
 */
namespace Licensing
{
    internal interface IValueBox
    {
        object GetSourceObject();
        void Detach();
    }
}
