/*
 * Contract for a container that exposes IItemInfo entries and accepts new ones through Add.
 */
using System.Collections.Generic;

namespace Agents
{
    public interface IItemContainer
    {
        IEnumerable<IItemInfo> Items { get; }
        void Add(IItemInfo item);

    }
}
