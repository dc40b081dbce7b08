/*
 * Turns the connections of a group into grid nodes for a view, each carrying a marker command that
 * reports overlapping areas. SourceNodeFactory.FindPath creates a SourceNode, which opens a
 * connection scope for the group. That node asks an IPathSource (NodeBuilder) to build one
 * ObservableNode per connection, keyed by the connection's Source. Each ObservableNode asks an
 * IPathEvents (ComponentFactory) for its ErrorCommand, places its layout at the connection's
 * Target, and refreshes when the connection is disconnected. SourceNode keeps its dictionary in
 * step with the scope's added and removed events and must be disposed to detach from the scope.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using S4.Core;
using Geometry;
using BRASATRA.Focus;
using s4dtd;
using s4dtg;
using ChartEditor;
using FileDialogs;

namespace Licensing
    {
    /// <summary>
    /// Describes a connection relevant in a view.
    /// </summary>
    internal class ObservableNode : IGridNode
        {
        /// <summary>
        /// The connection this node shows; its Target positions the layout, and it is passed to the
        /// command factory.
        /// </summary>
        readonly IConnectionEntry entry;
        /// <summary>
        /// Supplies Level through Dimension11, read again on every Level access rather than stored.
        /// </summary>
        readonly IIntMap map;
        /// <summary>
        /// A new ObjectId per node, returned unchanged by Id.
        /// </summary>
        ObjectId position = new ObjectId();
        readonly List<ICellBehavior> items = new List<ICellBehavior>();
        readonly LayoutEngine layout = new LayoutEngine();
        readonly List<IGridNode> children = new List<IGridNode>();
        public ObservableNode(
            IConnectionEntry      elem,
            IIntMap      map,
            IPathEvents      commands)
            {
            entry =  elem;
            // The handler is never removed in this class, so the entry's event keeps this node
            // reachable for as long as the entry lives.
            entry.   Disconnected                 += OnDisconnected;
            this.map =  map;
            // The node's single tool; Tools exposes this list directly, so it starts with exactly
            // one item.
            var command=   commands.CreateNode(entry);
            items.   Add(command);
            // Sets the layout from the entry's current target and raises Changed once during
            // construction.
            Refresh();
            }
        private void OnDisconnected()
            {
            // A disconnect is treated like any other change: the offset is re-read from Target and
            // Changed is raised.
            Refresh();
            }
        /// <summary>
        /// Copies the entry's current Target into the layout, then notifies Changed listeners.
        /// </summary>
        private void Refresh()
            {
            // Offset is overwritten, not accumulated, so repeated refreshes with an unchanged
            // Target leave the layout where it was.
            Layout.Frame.Offset = entry.Target;
            EventRaiser.Raise(Changed, this);
            }

        /// <summary>
        /// Additional items that fill in the view.
        /// </summary>
        public ICollection<IGridNode> Children
            {
            get
                {
                // Returns the live list; nothing in this class adds to it, and ChildrenAdded is
                // not raised if a caller changes it.
                return children;
                }
            }
        public event Action<IGridNode, ICollection<IGridNode>> ChildrenAdded;
        public event Action<IGridNode, ICollection<IGridNode>> ChildrenRemoved;
        public LayoutEngine Layout
            {
            get
                {
                return layout;
                }
            }
        public event Action<IGridNode> Changed;
        /// <summary>
        /// Associated command.
        /// </summary>
        public ICollection<ICellBehavior> Tools
            {
            get
                {
                return items;
                }
            }
        public event Action<IGridNode> ToolsChanged;
        public bool IsEnabled
            {
            get
                {
                // Fixed to true, so this class never raises EnabledChanged.
                return true;
                }
            }
        public event Action<IGridNode> EnabledChanged;
        public ObjectId Id
            {
            get
                {
                return position;
                }
            }
        /// <summary>
        /// Stacking order.
        /// </summary>
        public int Level
            {
            get
                {
                // Read live from the map on each call; LevelChanged is not raised here when that
                // value changes.
                return map.Dimension11;
                }
            }
        public event Action<IGridNode> LevelChanged;
        public event Action<IGridNode> Updated;
        }

    /// <summary>
    /// IPathSource that turns each connection into an ObservableNode, giving every node it builds
    /// the same map and command factory.
    /// </summary>
    internal class NodeBuilder : IPathSource
        {
        readonly IIntMap map;

        readonly IPathEvents commands;

        public NodeBuilder(
            IIntMap  map,
            IPathEvents  commands)
            {
            this.map =  map;
            this.commands =  commands;
            }

        /// <summary>
        /// Represents @elem.
        /// </summary>
        public IGridNode Build(IConnectionEntry elem)
            {
            // Rejects null before ObservableNode subscribes to the entry's Disconnected event.
            ArgumentGuard.ThrowIfNull(elem);
            return new ObservableNode(elem, map, commands);
            }
        }


    /// <summary>
    /// Marker command with two buttons: a click (OnPressed) shows the overlapping-areas warning and a
    /// double click (OnReleased) sets the default pointer.
    /// </summary>
    internal class ErrorCommand : EditToolBase
        {
        readonly IConnectionEntry entry;
        readonly IProfileHolder profile;
        readonly IBinderFactory binders;
        readonly DialogService dialogs;
        public ErrorCommand(
            IConnectionEntry entry,
            DialogService    dialogs,
            IProfileHolder    profile,
            IBinderFactory    binders) : base(new List<ActionButton>() { new ActionButton("", ActionKind.LeftClick), new ActionButton("", ActionKind.LeftUp), })
            {
            this.entry    =   entry;
            this.dialogs    =   dialogs;
            this.profile    =   profile;
            this.binders    =   binders;
            // The box spans x from -12 to 12 and y from 7 to 29, a 24 by 22 area centred on zero
            // horizontally.
            BoundingBox bounds =  new BoundingBox(
                new Point2D(-12, 7),
                new Point2D(12, 29));

            Frame    =   new CellLayout(bounds, s4dtg.Alignment2.Data, 0, s4dtg.Alignment2.Data);
            }


        public override void OnPressed(ObjectId id, Point2D point)
            {
            // Both labels are resolved at click time, so the message reflects the entry's current
            // source and target data.
            var source =   binders.Label(entry.SourceData).Text;
            var target =   binders.Label(entry.TargetData).Text;
            var dialog =   dialogs.CreateMessageBox();
            var assembly =   Assembly.GetExecutingAssembly().GetName();
            // The caption is the executing assembly's name, a comma and a space, then its version.
            dialog.   Caption =  assembly.Name+", "+ assembly.Version;
            // Source fills the first format argument and target the second.
            dialog.   Text =  string.Format(Strings.WarningIntersectingAreasSideView, source, target);
            dialog.   Icon =  MessageIconKind.Warning;
            dialog.   Show();
            }

        public override void OnReleased(ObjectId id, Point2D point)
            {
            // Only resets the pointer mode; the entry and dialogs are not touched on release.
            profile.ViewMode    =   CursorType.Default;
            }
        }


    /// <summary>
    /// IPathEvents that shares one dialog service, profile holder and binder factory across every
    /// ErrorCommand it creates.
    /// </summary>
    internal class ComponentFactory : IPathEvents
        {
        readonly DialogService dialogs;
        IProfileHolder profile;
        readonly IBinderFactory binders;
        public ComponentFactory(
            DialogService dialogs, IProfileHolder profile, IBinderFactory binders)
            {
            // Checking here means ErrorCommand never receives null services from this factory.
            ArgumentGuard.ThrowIfNull(dialogs);
            ArgumentGuard.ThrowIfNull(profile);
            ArgumentGuard.ThrowIfNull(binders);
            this.dialogs    =  dialogs;
            this.profile    =  profile;
            this.binders    =   binders;
            }

        public ICellBehavior CreateNode(IConnectionEntry entry)
            {
            // A new command per call, so each node has its own instance bound to its own entry.
            return new ErrorCommand(entry, dialogs, profile, binders);
            }
        }


    /// <summary>
    /// Composes connections together in a view.
    /// </summary>
    internal class SourceNode : ISession2, IGridNode, IDisposable
        {
        /// <summary>
        /// Owned by this node: created in the constructor and disposed in Dispose.
        /// </summary>
        readonly IConnectionScope scope;
        readonly IIntMap map;
        readonly IPathSource builder;
        /// <summary>
        /// One node per connection Source. Dictionary.Add throws ArgumentException if two
        /// connections share a Source. The indexer in RemoveConnections throws KeyNotFoundException
        /// for an unknown Source.
        /// </summary>
        readonly Dictionary<ObjectId, IGridNode> nodes = new Dictionary<ObjectId, IGridNode>();

        public SourceNode(
            IGroupNode2         group,
            ISessionSource         sessions,
            IIntMap         map,
            IPathSource         builder)
            {
            scope    =   sessions.CreateScope(group);
            // Attached before the initial fill; Dispose detaches these same two handlers.
            scope.   ConnectionsAdded +=  AddConnections;
            scope.   ConnectionsRemoved +=  RemoveConnections;
            this.map    =   map;
            this.builder    =   builder;
            // The initial fill uses the parameterless overload, which raises no ChildrenAdded
            // because no listener can be attached yet.
            AddConnections();
            }
        public ICollection<IGridNode> Children
            {
            get
                {
                // Returns a snapshot copy, so callers can iterate while connections are added or
                // removed without touching the dictionary.
                return new List<IGridNode>(nodes.Values);
                }
            }
        public event Action<IGridNode, ICollection<IGridNode>> ChildrenAdded;
        public event Action<IGridNode, ICollection<IGridNode>> ChildrenRemoved;
        public bool IsEnabled
            {
            get
                {
                return true;
                }
            }
        public LayoutEngine Layout
            {
            get
                {
                return layout;
                }
            }
        readonly LayoutEngine layout = new LayoutEngine();

        /// <summary>
        /// Associated command.
        /// </summary>
        public ICollection<ICellBehavior> Tools
            {
            get
                {
                return items;
                }
            }
        readonly List<ICellBehavior> items = new List<ICellBehavior>();

        public ObjectId Id
            {
            get
                {
                return position;
                }
            }
        readonly ObjectId position = new ObjectId();

        /// <summary>
        /// Stacking order.
        /// </summary>
        public int Level
            {
            get
                {
                // Fixed at zero, unlike ObservableNode, whose Level comes from the map.
                return 0;
                }
            }
        public event Action<IGridNode> Changed;
        public event Action<IGridNode> ToolsChanged;
        public event Action<IGridNode> Updated;
        public event Action<IGridNode> LevelChanged;
        public event Action<IGridNode> EnabledChanged;

        /// <summary>
        /// Unregister.
        /// </summary>
        public void Dispose()
            {
            // Unsubscribing before disposing the scope stops late add or remove notifications from
            // reaching the dictionary.
            scope.   ConnectionsAdded -= AddConnections;
            scope.   ConnectionsRemoved -= RemoveConnections;
            scope.   Dispose();
            }
        private void AddConnections()
            {
            // No event is raised here; this overload is called only from the constructor.
            foreach(var connection in scope.Connections)
                {
                var node    =   builder.Build(connection);
                nodes.Add(connection.Source, node);
                }
            }
        private void AddConnections(IEnumerable<IConnectionEntry> connections)
            {
            var added    =   new List<IGridNode>();
            foreach(var connection in connections)
                {
                var node    =   builder.Build(connection);
                nodes.Add(connection.Source, node);
                added.Add(node);
                }
            // Raised once per batch with all nodes built in it; the call is made even when the
            // batch is empty.
            EventRaiser.Raise(ChildrenAdded, this, added);
            }
        private void RemoveConnections(IEnumerable<IConnectionEntry> connections)
            {
            var removed    =   new List<IGridNode>();
            foreach(var connection in connections)
                {
                // Each node is captured before removal, so listeners receive the same instances
                // they were given on add.
                removed.Add(nodes[connection.Source]);
                nodes.  Remove(connection.Source);
                }
            // One notification per batch, mirroring ChildrenAdded in AddConnections.
            EventRaiser.Raise(ChildrenRemoved, this, removed);
            }
        }


    /// <summary>
    /// IPathLookup that creates a fresh SourceNode for each group it is asked about, passing the
    /// same sessions, map and builder to each.
    /// </summary>
    internal class SourceNodeFactory : IPathLookup
        {
        readonly ISessionSource sessions;
        readonly IIntMap map;
        readonly IPathSource builder;
        public SourceNodeFactory(
            ISessionSource         sessions,
            IIntMap         map,
            IPathSource         builder)
            {
            ArgumentGuard.ThrowIfNull(sessions);
            ArgumentGuard.ThrowIfNull(map);
            ArgumentGuard.ThrowIfNull(builder);
            this.sessions  =   sessions;
            this.map  =   map;
            this.builder  =   builder;
            }
        /// <summary>
        /// View collecting the connections of a group.
        /// </summary>
        public IGridNode FindPath(IGroupNode2 group)
            {
            ArgumentGuard.ThrowIfNull(group);
            // Each call opens a new connection scope through the SourceNode constructor; the
            // caller owns the result and disposes it to release that scope.
            return new SourceNode(group, sessions, map, builder);
            }
        }
    }
