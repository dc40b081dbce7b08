/*
 * Exposes the projection plane as an IPositionable.
 */
namespace Licensing
{
    internal interface IKeyProvider
    {
        Licensing.IPositionable ProjectionPlane { get; }
    }
}
