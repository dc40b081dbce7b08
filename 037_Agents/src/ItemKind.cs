/*
 * Item kinds with explicit values. Unspecified is zero, so it is the enum's default value.
 */
namespace Agents
{
    public enum ItemKind
    {
        Unspecified = 0,
        Standard = 1,
        Extended = 2
    }
}
