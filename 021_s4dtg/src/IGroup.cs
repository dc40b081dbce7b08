/*
 * Exposes a group's nodes; IScene.TryGetGroup is how a group is obtained.
 */
using System.Collections.Generic;

namespace s4dtg
{
    public interface IGroup
    {
        ICollection<INode> Nodes { get; }
    }
}
