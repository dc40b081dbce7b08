using System.Collections.Generic;
using System.Linq;
using Agents;

namespace Shared
{
    /// <summary>
    /// The root of the tree a ChangeTracker watches: the tracked objects are its children. A change
    /// that adds or removes children is made as an ILinkable, which the tracker activates inside one
    /// atomic change; activating it raises ChildAdded or ChildRemoved with the root as no parent (null).
    /// </summary>
    public sealed class ChangeTracker2
    {
        private readonly List<INodeObservable> children = new List<INodeObservable>();

        public event NodeChangedHandler ChildAdded;

        public event NodeChangedHandler ChildRemoved;

        public IEnumerable<INodeObservable> GetChildren()
        {
            return children;
        }

        public ILinkable CreateAddSubscription(IEnumerable<INodeObservable> items)
        {
            return new ChildChange(this, items.ToList(), true);
        }

        public ILinkable CreateRemoveSubscription(IEnumerable<INodeObservable> items)
        {
            return new ChildChange(this, items.ToList(), false);
        }

        private void Add(IList<INodeObservable> items)
        {
            children.AddRange(items);
            ChildAdded?.Invoke(null, items);
        }

        private void Remove(IList<INodeObservable> items)
        {
            foreach (var item in items)
            {
                children.Remove(item);
            }
            ChildRemoved?.Invoke(null, items);
        }

        /// <summary>
        /// Adds (or removes) the items on Activate and undoes that on Deactivate; linked with another
        /// change, both run in order.
        /// </summary>
        private sealed class ChildChange : ILinkable
        {
            private readonly ChangeTracker2 root;
            private readonly IList<INodeObservable> items;
            private readonly bool adds;
            private ILinkable next;

            public ChildChange(ChangeTracker2 root, IList<INodeObservable> items, bool adds)
            {
                this.root = root;
                this.items = items;
                this.adds = adds;
            }

            public string Label => adds ? "Add" : "Remove";

            public bool IsVisible => false;

            public bool IsActive { get; private set; }

            public void Activate()
            {
                if (adds) root.Add(items); else root.Remove(items);
                IsActive = true;
                next?.Activate();
            }

            public void Deactivate()
            {
                next?.Deactivate();
                if (adds) root.Remove(items); else root.Add(items);
                IsActive = false;
            }

            public ILinkable Link(ILinkable other)
            {
                next = next == null ? other : next.Link(other);
                return this;
            }
        }
    }
}
