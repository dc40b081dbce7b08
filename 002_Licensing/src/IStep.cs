/*
 * Single parameterless Open operation.
 */
namespace Licensing
{
    internal interface IStep
    {
        void Open();
    }
}
