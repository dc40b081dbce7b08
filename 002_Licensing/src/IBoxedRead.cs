/*
 * Gives read-only access to a view as an untyped object.
 */
namespace Licensing
{
    internal interface IBoxedRead
    {
        object View { get; }
    }
}
