/*
 * Creates an ITokenHandle controller, taking no arguments.
 */
namespace Licensing
{
    internal interface ITokenFactory
    {
        Licensing.ITokenHandle CreateController();
    }
}
