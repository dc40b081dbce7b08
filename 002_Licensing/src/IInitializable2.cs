/*
 * Single parameterless Initialize operation.
 */
namespace Licensing
{
    internal interface IInitializable2
    {
        void Initialize();
    }
}
