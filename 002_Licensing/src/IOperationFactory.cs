/*
 * Creates an active source move window controller.
 */
namespace Licensing
{
    internal interface IOperationFactory
    {
        Licensing.ActiveSourceMoveWindowController Create();
    }
}
