/*
 * Creates an IRelease controller, taking no arguments.
 */
namespace Licensing
{
    internal interface IReleaseFactory
    {
        Licensing.IRelease CreateController();
    }
}
