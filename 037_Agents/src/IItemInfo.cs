/*
 * Describes an item by kind, name, description and path, all through getters only.
 */
namespace Agents
{
    public interface IItemInfo
    {
        ItemKind Kind { get; }
        string Name { get; }
        string Description { get; }
        string Path { get; }

    }
}
