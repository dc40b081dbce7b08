/*
 * Extends IProvider with a root node tree and a collection of anchored items.
 */
using S4.Core;

namespace Canvas
{
    public interface IWorkspace : IProvider
    {
        INode Root { get; }
        Collection<IAnchored> Anchors { get; }
    }
}
