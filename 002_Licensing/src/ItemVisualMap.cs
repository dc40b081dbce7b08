/*
 * Mirrors an observable series as a grid node with one child view model per item. Each view model
 * is created by the given factory and kept in a dictionary keyed by item. Items present at
 * construction get view models without any ChildrenAdded event. Later additions and removals
 * update the dictionary and raise ChildrenAdded or ChildrenRemoved. Children is the dictionary's
 * value view, so it reflects the map as it changes.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal class ItemVisualMap<TItem> : s4dtd.IGridNode, IFlagHolder<TItem> where TItem : ITaggable
    {
        /// <summary>
        /// Existing items are mapped before the handlers are attached. A null items argument fails
        /// on items.Items with NullReferenceException after the factory check passes.
        /// </summary>
        public ItemVisualMap(IObservableSeries<TItem> items, IPageMapper<TItem> viewModelFactory)
        {
            if (viewModelFactory == null)
            {
                throw new System.ArgumentNullException("Cannot create without edit factory.");
            }
            this.viewModelFactory = viewModelFactory;
            foreach (TItem item in items.Items)
            {
                s4dtd.IGridNode m = viewModelFactory.CreateViewModel(item);
                // Dictionary.Add throws ArgumentException for an item that is already present, so
                // the series must not yield duplicates.
                viewModels.Add(item, m);
            }
            items.ItemsAdded += new System.Action<System.Collections.Generic.IEnumerable<TItem>>(this.OnItemsAdded);
            items.ItemsRemoved += new System.Action<System.Collections.Generic.IEnumerable<TItem>>(this.OnItemsRemoved);
        }

        public event System.Action<s4dtd.IGridNode, System.Collections.Generic.ICollection<s4dtd.IGridNode>> ChildrenAdded;

        public event System.Action<s4dtd.IGridNode, System.Collections.Generic.ICollection<s4dtd.IGridNode>> ChildrenRemoved;

        public event System.Action<s4dtd.IGridNode> Changed;

        public event System.Action<s4dtd.IGridNode> ToolsChanged;

        public event System.Action<s4dtd.IGridNode> EnabledChanged;

        public event System.Action<s4dtd.IGridNode> LevelChanged;

        public event System.Action<s4dtd.IGridNode> Updated;

        /// <summary>
        /// Dictionary's value collection is a live view, not a copy, and its order is not defined.
        /// </summary>
        public System.Collections.Generic.ICollection<s4dtd.IGridNode> Children
        {
            get
            {
                return viewModels.Values;
            }
        }

        /// <summary>
        /// Listeners are told before the nodes leave the map, so Children still includes them
        /// during ChildrenRemoved. An item not in the map throws KeyNotFoundException before any
        /// notice is sent.
        /// </summary>
        private void OnItemsRemoved(System.Collections.Generic.IEnumerable<TItem> items)
        {
            System.Collections.Generic.List<s4dtd.IGridNode> removedNodes = new System.Collections.Generic.List<s4dtd.IGridNode>();
            foreach (TItem key in items)
            {
                removedNodes.Add(viewModels[key]);
            }
            this.RaiseChildrenRemoved(removedNodes);
            // Each node must be an ISession2 that implements IDisposable; otherwise the as cast
            // yields null and the Dispose call throws NullReferenceException. The items sequence
            // is enumerated a second time here.
            foreach (TItem key2 in items)
            {
                ((System.IDisposable)(viewModels[key2] as ISession2)).Dispose();
                viewModels.Remove(key2);
            }
        }

        /// <summary>
        /// Nodes join the map before ChildrenAdded is raised, so listeners already see them in
        /// Children.
        /// </summary>
        private void OnItemsAdded(System.Collections.Generic.IEnumerable<TItem> items)
        {
            System.Collections.Generic.List<s4dtd.IGridNode> addedNodes = new System.Collections.Generic.List<s4dtd.IGridNode>();
            foreach (TItem item in items)
            {
                s4dtd.IGridNode m = viewModelFactory.CreateViewModel(item);
                addedNodes.Add(m);
                viewModels.Add(item, m);
            }
            this.RaiseChildrenAdded(addedNodes);
        }

        /// <summary>
        /// Copying the event to a local keeps the null check and the call on the same delegate,
        /// even if a handler is removed in between.
        /// </summary>
        private void RaiseChildrenAdded(System.Collections.Generic.List<s4dtd.IGridNode> children)
        {
            System.Action<s4dtd.IGridNode, System.Collections.Generic.ICollection<s4dtd.IGridNode>> action = ChildrenAdded;
            if (action != null)
            {
                action(this, children);
            }
        }

        private void RaiseChildrenRemoved(System.Collections.Generic.List<s4dtd.IGridNode> children)
        {
            System.Action<s4dtd.IGridNode, System.Collections.Generic.ICollection<s4dtd.IGridNode>> action = ChildrenRemoved;
            if (action != null)
            {
                action(this, children);
            }
        }

        public Paths.LayoutEngine Layout
        {
            get
            {
                return layout;
            }
        }

        public System.Collections.Generic.ICollection<s4dtd.ICellBehavior> Tools
        {
            get
            {
                return annotations;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            // EnabledChanged is raised on every assignment, even when the value does not change.
            set
            {
                isEnabled = value;
                EventRunner.EventRaiser.Raise<s4dtd.IGridNode>(EnabledChanged, this);
            }
        }

        /// <summary>
        /// A new ObjectId created per instance and never replaced.
        /// </summary>
        public EventRunner.ObjectId Id
        {
            get
            {
                return key;
            }
        }

        public int Level
        {
            get
            {
                // Always reports zero, whatever Children holds.
                return 0;
            }
        }

        private readonly Dictionary<TItem, s4dtd.IGridNode> viewModels = new Dictionary<TItem, s4dtd.IGridNode>();

        private readonly IPageMapper<TItem> viewModelFactory;

        private readonly Paths.LayoutEngine layout = new Paths.LayoutEngine();

        private readonly List<s4dtd.ICellBehavior> annotations = new List<s4dtd.ICellBehavior>();

        private readonly EventRunner.ObjectId key = new EventRunner.ObjectId();

        private bool isEnabled = true;
    }
}
