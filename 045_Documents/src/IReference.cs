/*
 * Read-only name, target and caption strings describing a reference.
 */
namespace Documents
{
    public interface IReference
    {
        string Name { get; }
        string Target { get; }
        string Caption { get; }
    }
}
