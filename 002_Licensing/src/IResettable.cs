/*
 * Single parameterless Show operation.
 */
namespace Licensing
{
    internal interface IResettable
    {
        void Show();
    }
}
