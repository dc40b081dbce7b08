/*
 * Builds a disposable message source for the project, taking no arguments.
 */
namespace Licensing
{
    internal interface IBuilderC
    {
        Licensing.IDisposableSource CreateProjectMessages();
    }
}
