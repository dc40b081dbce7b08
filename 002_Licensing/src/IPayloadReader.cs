/*
 * Exposes view content as an untyped object.
 */
namespace Licensing
{
    internal interface IPayloadReader
    {
        object ViewContent { get; }
    }
}
