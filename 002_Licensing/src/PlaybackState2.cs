/*
 * Provides pointer tools that drag one point of an editable item, a tracker that builds and
 * disposes those tools for a group's members, and a small set of venue states that hand control to
 * one another. Each drag tool stores the offset between the dragged point and the pointer at drag
 * start, moves the point through the transform while dragging, and on release calls Apply and then
 * Accept on its holders. The states share one VenueStateSet and switch by calling RaiseFinished
 * with the next state. IdleVenueState leaves when the playback state changes. SelectVenueState
 * builds a tracker for the selected group and disposes it when it leaves. InsertItemState shows a
 * segment view until that view is committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
	/// <summary>
	/// Drags the item's EndPoint, with a point marker kept on EndPoint as its visible frame.
	/// </summary>
	internal class ReceiverDragTool : ProfileFlowBase, DisposableResource, s4dtd.ICellBehavior, IDisposable
	{
		private readonly IEditableItem item;

		private readonly IValueHolder3 hoverHolder;

		private readonly IRefreshable2 overlay;

		private readonly IValueTransform transform;

		/// <summary>
		/// Set in OnDragStarted; every later MoveTo adds it to the pointer, so the item keeps its
		/// distance from the grab point instead of jumping under the cursor.
		/// </summary>
		private EventRunner.Point2D dragOffset;

		private readonly IValueHolder3 selectionHolder;

		/// <summary>
		/// Starts at the default point; the constructor moves it to EndPoint through UpdateGuide.
		/// </summary>
		private readonly s4dtd.PointMarker guide = new s4dtd.PointMarker(default(EventRunner.Point2D), 0.0, s4dtg.Alignment2.Data, 0.0012, s4dtg.Alignment2.Physical);

		public override s4dtd.Curve Frame
		{
			get
			{
				return this.guide;
			}
		}

		public ReceiverDragTool(IEditableItem item, IValueHolder3 hoverHolder, IRefreshable2 overlay, IValueTransform transform, IProfileHolder profileHolder, IValueHolder3 selectionHolder)
			: base(new s4dtd.ActionButton[2]
			{
				new s4dtd.ActionButton("Hover", s4dtd.ActionKind.Hover),
				new s4dtd.ActionButton("LMB Drag", s4dtd.ActionKind.LeftDrag)
			}, profileHolder)
		{
			// A null selectionHolder throws here, before any field is set or the StateChanged
			// subscription is made.
			Validation.ArgumentGuard.ThrowIfNull(selectionHolder);
			this.item = item;
			this.hoverHolder = hoverHolder;
			this.overlay = overlay;
			this.transform = transform;
			this.selectionHolder = selectionHolder;
			// Dispose removes this handler; while it is attached, the item holds a reference to
			// this tool.
			this.item.StateChanged += this.OnStateChanged;
			this.UpdateGuide();
		}

		public override void OnDragStarted(EventRunner.ObjectId objectId, EventRunner.Point2D point)
		{
			this.overlay.Show();
			// Example: EndPoint (10,4) and a press at (9,5) give offset (1,-1); a later pointer at
			// (12,6) makes MoveTo set (13,5) before wrapping.
			this.dragOffset = item.EndPoint - point;
			// Both holders take the tag at drag start with Assign and release it with Accept in
			// OnDragEnded.
			this.hoverHolder.Assign(this.item.Tag);
			this.selectionHolder.Assign(this.item.Tag);
		}

		public override void OnEntered(EventRunner.ObjectId objectId, EventRunner.Point2D point)
		{
			this.hoverHolder.Assign(this.item.Tag);
			this.Presenter.ViewMode = s4dtg.CursorType.Active;
		}

		public override void OnDragged(EventRunner.ObjectId objectId, EventRunner.Point2D point)
		{
			this.MoveTo(point);
		}

		public override void OnDragEnded(EventRunner.ObjectId objectId, EventRunner.Point2D point)
		{
			// Moving to the release point first makes the final position count even when no
			// OnDragged arrived for it; Apply then commits that position.
			this.MoveTo(point);
			this.overlay.Hide();
			this.item.Apply();
			this.hoverHolder.Accept(this.item.Tag);
			this.selectionHolder.Accept(this.item.Tag);
		}

		public override void OnLeft(EventRunner.ObjectId objectId, EventRunner.Point2D point)
		{
			this.hoverHolder.Accept(this.item.Tag);
		}

		public void Dispose()
		{
			item.StateChanged -= this.OnStateChanged;
		}

		private void MoveTo(EventRunner.Point2D point)
		{
			// The new EndPoint is always the transform's WrapPoint of pointer plus offset, never
			// the raw sum.
			this.item.EndPoint = this.transform.WrapPoint(point + this.dragOffset);
		}

		private void OnStateChanged(ItemState2 state)
		{
			// The guide follows EndPoint only on Pending; other states leave it where it was.
			if (state == ItemState2.Pending)
			{
				this.UpdateGuide();
			}
		}

		private void UpdateGuide()
		{
			guide.Position = this.item.EndPoint;
		}
	}

	/// <summary>
	/// Drags the item's ControlPoint and snaps it so that a span of the item's length, centred on
	/// it, has its start or end on a wrapped position.
	/// </summary>
	internal class SnapDragTool : ProfileFlowBase, DisposableResource, s4dtd.ICellBehavior, IDisposable
	{
		/// <summary>
		/// A shift from WrapPoint no longer than this distance counts as no shift, so Snap treats
		/// that span end as already in place.
		/// </summary>
		private const double Tolerance = 1E-05;

		private readonly IEditableItem item;

		private readonly IValueHolder3 hoverHolder;

		private readonly IRefreshable2 overlay;

		private readonly IValueTransform transform;

		private EventRunner.Point2D dragOffset;

		/// <summary>
		/// Both ends start undefined; the constructor fills them from the item through UpdateGuide.
		/// </summary>
		private readonly s4dtd.SegmentMarker guide = new s4dtd.SegmentMarker(EventRunner.Point2D.Undefined(), EventRunner.Point2D.Undefined(), s4dtg.Alignment2.Data, 0.0012, s4dtg.Alignment2.Physical);

		public override s4dtd.Curve Frame
		{
			get
			{
				return this.guide;
			}
		}

		public SnapDragTool(IEditableItem item, IValueHolder3 hoverHolder, IRefreshable2 overlay, IValueTransform transform, IProfileHolder profileHolder)
			: base(new s4dtd.ActionButton[2]
			{
				new s4dtd.ActionButton("Hover", s4dtd.ActionKind.Hover),
				new s4dtd.ActionButton("LMB Drag", s4dtd.ActionKind.LeftDrag)
			}, profileHolder)
		{
			this.item = item;
			this.item.StateChanged += this.OnStateChanged;
			this.hoverHolder = hoverHolder;
			this.overlay = overlay;
			this.transform = transform;
			this.UpdateGuide();
		}

		public override void OnDragStarted(EventRunner.ObjectId objectId, EventRunner.Point2D point)
		{
			this.overlay.Show();
			// The offset is taken from ControlPoint, which is the point MoveTo writes.
			dragOffset = item.ControlPoint - point;
			this.hoverHolder.Assign(this.item.Tag);
		}

		public override void OnEntered(EventRunner.ObjectId objectId, EventRunner.Point2D point)
		{
			this.hoverHolder.Assign(this.item.Tag);
			this.Presenter.ViewMode = s4dtg.CursorType.Snapping;
		}

		public override void OnDragged(EventRunner.ObjectId objectId, EventRunner.Point2D point)
		{
			this.MoveTo(point);
		}

		public override void OnDragEnded(EventRunner.ObjectId objectId, EventRunner.Point2D point)
		{
			this.MoveTo(point);
			this.overlay.Hide();
			this.item.Apply();
			// This tool has no selection holder, so only the hover holder is released.
			this.hoverHolder.Accept(this.item.Tag);
		}

		public override void OnLeft(EventRunner.ObjectId objectId, EventRunner.Point2D point)
		{
			this.hoverHolder.Accept(this.item.Tag);
		}

		public void Dispose()
		{
			item.StateChanged -= this.OnStateChanged;
		}

		private void OnStateChanged(ItemState2 state)
		{
			// The guide refreshes on Unset or Pending; other states are ignored.
			if (state == ItemState2.Unset || state == ItemState2.Pending)
			{
				UpdateGuide();
			}
		}

		private void UpdateGuide()
		{
			// The frame runs from StartPoint to EndPoint, not through the dragged ControlPoint.
			guide.Start = this.item.StartPoint;
			guide.End = item.EndPoint;
		}

		private void MoveTo(EventRunner.Point2D point)
		{
			// Order matters: the offset is added first, and Snap then works on the offset point.
			EventRunner.Point2D a = ApplyOffset(point);
			EventRunner.Point2D b = Snap(a);
			this.item.ControlPoint = b;
		}

		private EventRunner.Point2D ApplyOffset(EventRunner.Point2D point)
		{
			return point + dragOffset;
		}

		/// <summary>
		/// Treats center as the middle of a span the length of EndPoint minus StartPoint, wraps
		/// both span ends, and moves the center so that one chosen end lands on its wrapped
		/// position.
		/// </summary>
		private EventRunner.Point2D Snap(EventRunner.Point2D center)
		{
			// Example: StartPoint (0,0) and EndPoint (4,2) give halfSpan (2,1), so center (5,5)
			// gives start (3,4) and end (7,6).
			EventRunner.Point2D halfSpan = (item.EndPoint - item.StartPoint)*0.5;
			EventRunner.Point2D start = center - halfSpan;
			EventRunner.Point2D end = center + halfSpan;
			EventRunner.Point2D snappedStart = transform.WrapPoint(start);
			EventRunner.Point2D snappedEnd = transform.WrapPoint(end);
			double startShift = (snappedStart - start).Length;
			double endShift = (snappedEnd - end).Length;
			EventRunner.Point2D result;
			// Neither end moved more than Tolerance, so the center is kept as it is.
			if (startShift <= Tolerance && endShift <= Tolerance)
			{
				result = center;
			}
			else if (startShift > Tolerance && endShift <= Tolerance)
			{
				// Only the start moved: the center shifts with it. Example: start (3,4) wrapping
				// to (3.5,4) with halfSpan (2,1) gives result (5.5,5).
				result = snappedStart + halfSpan;
			}
			else if (startShift <= Tolerance && endShift > Tolerance)
			{
				// Only the end moved: the center is placed halfSpan before the wrapped end.
				result = snappedEnd - halfSpan;
			}
			else if (startShift < endShift)
			{
				// Both ends moved: the end with the smaller shift wins; on equal shifts the else
				// branch snaps the end.
				result = snappedStart + halfSpan;
			}
			else
			{
				result = snappedEnd - halfSpan;
			}
			return result;
		}
	}

	/// <summary>
	/// Drags the item's StartPoint, with a point marker kept on StartPoint as its visible frame.
	/// </summary>
	internal class AudienceDragTool : ProfileFlowBase, DisposableResource, s4dtd.ICellBehavior, IDisposable
	{
		private readonly IEditableItem item;

		private readonly IValueHolder3 hoverHolder;

		private readonly IRefreshable2 overlay;

		private readonly IValueTransform transform;

		private readonly s4dtd.PointMarker guide;

		private EventRunner.Point2D dragOffset;

		private readonly IValueHolder3 selectionHolder;

		public override s4dtd.Curve Frame
		{
			get
			{
				return this.guide;
			}
		}

		public AudienceDragTool(IEditableItem item, IValueHolder3 hoverHolder, IRefreshable2 overlay, IValueTransform transform, IProfileHolder profileHolder, IValueHolder3 selectionHolder)
			: base(new s4dtd.ActionButton[2]
			{
				new s4dtd.ActionButton("Hover", s4dtd.ActionKind.Hover),
				new s4dtd.ActionButton("LMB Drag", s4dtd.ActionKind.LeftDrag)
			}, profileHolder)
		{
			Validation.ArgumentGuard.ThrowIfNull(selectionHolder);
			this.item = item;
			this.hoverHolder = hoverHolder;
			this.overlay = overlay;
			this.transform = transform;
			this.selectionHolder = selectionHolder;
			this.item.StateChanged += this.OnStateChanged;
			// The guide is built here before UpdateGuide, which writes to it, runs.
			guide = new s4dtd.PointMarker(default(EventRunner.Point2D), 0.0, s4dtg.Alignment2.Data, 0.0012, s4dtg.Alignment2.Physical);
			this.UpdateGuide();
		}

		public override void OnDragStarted(EventRunner.ObjectId objectId, EventRunner.Point2D point)
		{
			overlay.Show();
			// The offset is taken from StartPoint, the point MoveTo writes.
			dragOffset = item.StartPoint - point;
			this.hoverHolder.Assign(this.item.Tag);
			this.selectionHolder.Assign(this.item.Tag);
			// The cursor is set to Active at drag start as well as on enter.
			this.Presenter.ViewMode = s4dtg.CursorType.Active;
		}

		public override void OnEntered(EventRunner.ObjectId objectId, EventRunner.Point2D point)
		{
			this.hoverHolder.Assign(this.item.Tag);
			this.Presenter.ViewMode = s4dtg.CursorType.Active;
		}

		public override void OnDragged(EventRunner.ObjectId objectId, EventRunner.Point2D point)
		{
			this.MoveTo(point);
		}

		public override void OnDragEnded(EventRunner.ObjectId objectId, EventRunner.Point2D point)
		{
			this.MoveTo(point);
			this.overlay.Hide();
			this.item.Apply();
			this.hoverHolder.Accept(this.item.Tag);
			this.selectionHolder.Accept(this.item.Tag);
		}

		public override void OnLeft(EventRunner.ObjectId objectId, EventRunner.Point2D point)
		{
			this.hoverHolder.Accept(this.item.Tag);
		}

		public void Dispose()
		{
			item.StateChanged -= this.OnStateChanged;
		}

		private void UpdateGuide()
		{
			guide.Position = this.item.StartPoint;
		}

		private void OnStateChanged(ItemState2 state)
		{
			// Only Unset moves the guide to the current StartPoint.
			if (state == ItemState2.Unset)
			{
				UpdateGuide();
			}
		}

		private void MoveTo(EventRunner.Point2D point)
		{
			item.StartPoint = this.transform.WrapPoint(point + dragOffset);
		}
	}

	/// <summary>
	/// Grid node for one group: it gives each member item a drag, a resize and a select tool from
	/// the style provider and exposes all of them as Tools. It follows the group's add and remove
	/// events to keep that set current.
	/// </summary>
	internal class VenueItemTracker : ISession2, s4dtd.IGridNode, IDisposable
	{
		private readonly IGroupNode2 group;

		private readonly IPathLookup pathLookup;

		private readonly IStyleProvider styleProvider;

		private readonly IIntMap intMap;

		/// <summary>
		/// Maps each item to its own tools so RemoveItem can take exactly those out of handles.
		/// </summary>
		private readonly Dictionary<IEditableItem, List<s4dtd.ICellBehavior>> behaviors = new Dictionary<IEditableItem, List<s4dtd.ICellBehavior>>();

		private readonly List<s4dtd.IGridNode> items = new List<s4dtd.IGridNode>();

		/// <summary>
		/// Flat set of every live tool, returned by Tools; Dispose works from this set.
		/// </summary>
		private readonly HashSet<s4dtd.ICellBehavior> handles = new HashSet<s4dtd.ICellBehavior>();

		/// <summary>
		/// A new ObjectId for each tracker, returned as Id; SelectVenueState removes the tracker
		/// from the visuals by this Id.
		/// </summary>
		private readonly EventRunner.ObjectId origin = new EventRunner.ObjectId();

		private readonly Paths.LayoutEngine appearance = new Paths.LayoutEngine();

		public event Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> ChildrenAdded;

		public event Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> ChildrenRemoved;

		public event Action<s4dtd.IGridNode> Changed;

		public event Action<s4dtd.IGridNode> ToolsChanged;

		public event Action<s4dtd.IGridNode> EnabledChanged;

		public event Action<s4dtd.IGridNode> LevelChanged;

		public event Action<s4dtd.IGridNode> Updated;

		public EventRunner.ObjectId Id
		{
			get
			{
				return this.origin;
			}
		}

		public int Level
		{
			get
			{
				return this.intMap.Dimension10;
			}
		}

		public ICollection<s4dtd.IGridNode> Children
		{
			get
			{
				return this.items;
			}
		}

		public Paths.LayoutEngine Layout
		{
			get
			{
				return this.appearance;
			}
		}

		public ICollection<s4dtd.ICellBehavior> Tools
		{
			get
			{
				return this.handles;
			}
		}

		public bool IsEnabled
		{
			get
			{
				// Always true; nothing here changes it.
				return true;
			}
		}

		public VenueItemTracker(IGroupNode2 group, IIntMap intMap, IStyleProvider styleProvider, IPathLookup pathLookup)
		{
			this.group = group;
			// The subscriptions are made before AddMembers reads the current members.
			group.ItemsAdded += this.AddItems;
			group.ItemsRemoved += this.RemoveItems;
			this.intMap = intMap;
			this.styleProvider = styleProvider;
			this.pathLookup = pathLookup;
			// Children gets only the node returned by FindPath; member items become tools, not
			// children.
			AddMembers();
			AddPath();
		}

		private void AddItems(IEnumerable<IEditableItem> added)
		{
			foreach (IEditableItem item in added)
			{
				AddItem(item);
			}
		}

		private void RemoveItems(IEnumerable<IEditableItem> removed)
		{
			foreach (IEditableItem item in removed)
			{
				RemoveItem(item);
			}
		}

		private void AddPath()
		{
			items.Add(pathLookup.FindPath(group));
		}

		private void AddMembers()
		{
			foreach (IEditableItem item in group.Members)
			{
				AddItem(item);
			}
		}

		private void AddItem(IEditableItem item)
		{
			List<s4dtd.ICellBehavior> itemBehaviors = new List<s4dtd.ICellBehavior>
			{
				styleProvider.CreateDragTool(item),
				styleProvider.CreateResizeTool(item),
				styleProvider.CreateSelectTool(item)
			};
			// Dictionary.Add throws ArgumentException if the item is already tracked, so a
			// duplicate add fails before its tools reach handles.
			behaviors.Add(item, itemBehaviors);
			foreach (s4dtd.ICellBehavior behavior in itemBehaviors)
			{
				handles.Add(behavior);
			}
		}

		private void RemoveItem(IEditableItem item)
		{
			// The indexer throws KeyNotFoundException for an item that was never added.
			List<s4dtd.ICellBehavior> itemBehaviors = behaviors[item];
			behaviors.Remove(item);
			// Behaviors removed here are disposed here, since Dispose only reaches behaviors still
			// in handles.
			foreach (s4dtd.ICellBehavior behavior in itemBehaviors)
			{
				handles.Remove(behavior);
				if (behavior is DisposableResource)
				{
					((IDisposable)behavior).Dispose();
				}
			}
		}

		public void Dispose()
		{
			// Unsubscribing first means no add or remove event can reach this tracker while its
			// tools are being disposed.
			group.ItemsAdded -= this.AddItems;
			group.ItemsRemoved -= this.RemoveItems;
			// Only tools still in handles are disposed; the collections themselves are left as
			// they are.
			foreach (DisposableResource item in handles.OfType<DisposableResource>())
			{
				((IDisposable)item).Dispose();
			}
		}
	}

	/// <summary>
	/// Holds the shared dependencies and builds a new VenueItemTracker for each group asked for;
	/// SelectVenueState disposes the trackers it gets from here.
	/// </summary>
	internal class VenueItemTrackerFactory : IRowMapper
	{
		private readonly IIntMap intMap;

		private readonly IStyleProvider styleProvider;

		private readonly IPathLookup pathLookup;

		public VenueItemTrackerFactory(IIntMap intMap, IStyleProvider styleProvider, IPathLookup pathLookup)
		{
			this.intMap = intMap;
			this.styleProvider = styleProvider;
			this.pathLookup = pathLookup;
		}

		public ISession2 CreateTracker(IGroupNode2 group)
		{
			return new VenueItemTracker(group, this.intMap, this.styleProvider, this.pathLookup);
		}
	}

	/// <summary>
	/// State that shows a segment view for the first group in the series and returns to idle once
	/// that view commits.
	/// </summary>
	internal class InsertItemState : VenueState
	{
		/// <summary>
		/// The shared State (context).
		/// </summary>
		private readonly VenueStateSet states;

		private readonly ToggleableItem toggleable;

		private readonly CoverageGroupManager groupManager;

		private readonly s4fgi.IToolState toolState;

		private readonly ISegmentFinder segmentFinder;

		private readonly IObservableSeries<IGroupNode2> series;

		private readonly s4dtd.IVisualCollection visuals;

		private TreeNode2 node;

		public InsertItemState(VenueStateSet states, ToggleableItem toggleable, CoverageGroupManager groupManager, s4fgi.IToolState toolState, ISegmentFinder segmentFinder, IObservableSeries<IGroupNode2> series, s4dtd.IVisualCollection visuals)
		{
			this.states = states;
			this.toggleable = toggleable;
			this.groupManager = groupManager;
			this.toolState = toolState;
			this.segmentFinder = segmentFinder;
			this.series = series;
			this.visuals = visuals;
		}

		/// <summary>
		/// Called when the state is entered.
		/// </summary>
		public override void Enter()
		{
			// Hides the toggleable node and the group manager for as long as the insert runs;
			// IdleVenueState.Enter shows them again.
			toggleable.IsEnabled = false;
			groupManager.IsVisible = false;
			List<s4dtd.IGridNode> nodes = new List<s4dtd.IGridNode>();
			// Enumerable.First throws InvalidOperationException if the series has no items.
			IHoverSegment segment = segmentFinder.CreateView(series.Items.First());
			// A commit of the segment goes through the parameterless Finish, which leads to the
			// idle state.
			segment.Committed += this.Finish;
			node = new TreeNode2(0, segment);
			nodes.Add(node);
			visuals.AddNodes(nodes);
		}

		/// <summary>
		/// Ending the audience-area insert goes back to idle.
		/// </summary>
		public override void EndInsertAudienceArea()
		{
			Finish(states.IdleVenueState);
		}

		/// <summary>
		/// Starting a receiver insert goes straight to the insert-receiver state, with this state
		/// cleaned up first.
		/// </summary>
		public override void StartInsertReceiver()
		{
			Finish(states.InsertReceiverState);
		}

		public override void SelectedVenueItemChanged()
		{
			Finish(states.IdleVenueState);
		}

		private void Finish()
		{
			Finish(states.IdleVenueState);
		}

		/// <summary>
		/// Clean up state.
		/// </summary>
		private void Finish(VenueState next)
		{
			// Uses the node set in Enter to remove exactly the node this state added, and only
			// then hands over to the next state.
			toolState.IsInsertingAudienceArea = false;
			visuals.RemoveNodes(new EventRunner.ObjectId[1]
			{
				node.Id
			});
			this.RaiseFinished(next);
		}
	}

	/// <summary>
	/// Holds one instance of each venue state. States read these properties only when they change
	/// state, not in their constructors, so the set can be filled after the states that take it are
	/// built.
	/// </summary>
	internal class VenueStateSet : IPanelSettings
	{
		private IdleVenueState idleVenueState;

		private CoverageAreaHighlightState confirmState;

		private CoverageAreaEditState insertReceiverState;

		private SelectVenueState selectVenueState;

		private InsertItemState audienceInsertState;

		public IdleVenueState IdleVenueState
		{
			get
			{
				return idleVenueState;
			}
			set
			{
				this.idleVenueState = value;
			}
		}

		public CoverageAreaHighlightState ConfirmState
		{
			get
			{
				return confirmState;
			}
			set
			{
				this.confirmState = value;
			}
		}

		public CoverageAreaEditState InsertReceiverState
		{
			get
			{
				return insertReceiverState;
			}
			set
			{
				this.insertReceiverState = value;
			}
		}

		public SelectVenueState SelectVenueState
		{
			get
			{
				return selectVenueState;
			}
			set
			{
				this.selectVenueState = value;
			}
		}

		public InsertItemState AudienceInsertState
		{
			get
			{
				return audienceInsertState;
			}
			set
			{
				this.audienceInsertState = value;
			}
		}
	}

	/// <summary>
	/// State that, on entry, puts a tracker for the selected group into the visuals and takes it
	/// out again when it leaves.
	/// </summary>
	internal class SelectVenueState : VenueState
	{
		private readonly VenueStateSet states;

		private readonly s4fgi.IToolState toolState;

		private readonly IRowMapper mapper;

		private readonly IObservableSeries<IGroupNode2> series;

		private readonly s4dtd.IVisualCollection visuals;

		private readonly IValueHolder3 valueHolder;

		private List<s4dtd.IGridNode> trackers;

		public SelectVenueState(VenueStateSet states, s4fgi.IToolState toolState, IRowMapper mapper, IObservableSeries<IGroupNode2> series, s4dtd.IVisualCollection visuals, IValueHolder3 valueHolder)
		{
			this.states = states;
			this.toolState = toolState;
			this.mapper = mapper;
			this.series = series;
			this.visuals = visuals;
			this.valueHolder = valueHolder;
		}

		public override void Enter()
		{
			// A new list on every entry means Leave removes and disposes only what this entry
			// added.
			trackers = new List<s4dtd.IGridNode>();
			toolState.IsSelecting = true;
			IGroupNode2 group = series.Items.FirstOrDefault(IsSelectedGroup);
			// With no group whose Tag matches the holder's value, the list stays empty and Leave
			// has nothing to remove.
			if (group == null)
			{
				return;
			}
			// The tracker is cast to IGridNode because CreateTracker returns ISession2;
			// VenueItemTracker implements both.
			trackers.Add((s4dtd.IGridNode)mapper.CreateTracker(group));
			visuals.AddNodes(trackers);
		}

		public override void SelectedVenueItemChanged()
		{
			Leave(states.IdleVenueState);
		}

		public override void StartInsertReceiver()
		{
			Leave(states.InsertReceiverState);
		}

		public override void StartInsertAudienceArea()
		{
			Leave(states.AudienceInsertState);
		}

		private void Leave(VenueState next)
		{
			// Nodes are removed from the visuals by Id before their trackers are disposed.
			visuals.RemoveNodes(trackers.Select(tracker => tracker.Id));
			foreach (IDisposable item in trackers.OfType<IDisposable>())
			{
				item.Dispose();
			}
			this.RaiseFinished(next);
		}

		private bool IsSelectedGroup(IGroupNode2 group)
		{
			return group.Tag == valueHolder.Value;
		}
	}

	/// <summary>
	/// Base state with empty Enter and Resume. Each event method throws unless a derived state
	/// overrides it, so an event sent to a state that does not handle it ends in an Exception;
	/// IdleVenueState, for example, does not override StartInsertAudienceArea.
	/// </summary>
	internal class VenueState : Agents.State
	{
		public override void Enter()
		{
		}

		public override void Resume()
		{
		}

		public virtual void EndInsertReceiver()
		{
			throw new Exception("EndInsertReceiver: The derived state should probably do something here.");
		}

		public virtual void StartInsertReceiver()
		{
			throw new Exception("StartInsertReceiver: The derived state should probably do something here.");
		}

		public virtual void SelectedVenueItemChanged()
		{
			throw new Exception("SelectedVenueItemChanged: The derived state should probably do something here.");
		}

		public virtual void StartInsertAudienceArea()
		{
			throw new Exception("StartInsertAudienceArea: The derived state should probably do something here.");
		}

		public virtual void EndInsertAudienceArea()
		{
			throw new Exception("EndInsertAudienceArea: The derived state should probably do something here.");
		}
	}

	/// <summary>
	/// Resting state: it shows the shared items and moves on once the playback state reaches
	/// Starting or Stopped.
	/// </summary>
	internal class IdleVenueState : VenueState
	{
		private readonly IStateHolder stateHolder;

		private readonly CoverageGroupManager groupManager;

		private readonly VenueStateSet states;

		private readonly ToggleableItem toggleable;

		private readonly s4fgi.IToolState toolState;

		public IdleVenueState(IStateHolder stateHolder, CoverageGroupManager groupManager, VenueStateSet states, ToggleableItem toggleable, s4fgi.IToolState toolState)
		{
			this.stateHolder = stateHolder;
			this.groupManager = groupManager;
			this.states = states;
			this.toggleable = toggleable;
			this.toolState = toolState;
		}

		/// <summary>
		/// Called when the state is entered.
		/// </summary>
		public override void Enter()
		{
			// Restores what InsertItemState.Enter turned off.
			toggleable.IsEnabled = true;
			groupManager.IsVisible = true;
			toolState.IsSelecting = false;
			// Subscribes and then evaluates at once, so Enter can already hand over to another
			// state; Leave removes the handler in either case.
			stateHolder.StateChanged += this.Evaluate;
			Evaluate();
		}

		public override void StartInsertReceiver()
		{
			Leave(states.InsertReceiverState);
		}

		public override void SelectedVenueItemChanged()
		{
			// A change of selection is handled by checking the playback state again rather than by
			// leaving directly.
			Evaluate();
		}

		private void Evaluate()
		{
			// Playback states other than Starting and Stopped keep this state active until the next
			// change.
			switch (stateHolder.State)
			{
				case PlaybackState2.Starting:
					Leave(states.ConfirmState);
					break;
				case PlaybackState2.Stopped:
					Leave(states.SelectVenueState);
					break;
			}
		}

		private void Leave(VenueState next)
		{
			// The handler is removed before handing over, so this state stops reacting once it is
			// no longer active.
			stateHolder.StateChanged -= this.Evaluate;
			this.RaiseFinished(next);
		}
	}

	/// <summary>
	/// Adds one node to the visuals while enabled and removes it while disabled; the constructor
	/// adds it, matching the initial isEnabled of true.
	/// </summary>
	internal class ToggleableItem : IVisibilityFlag
	{
		private readonly s4dtd.IGridNode item;

		private readonly s4dtd.IVisualCollection visuals;

		private bool isEnabled = true;

		public bool IsEnabled
		{
			get
			{
				return isEnabled;
			}
			set
			{
				// Setting the current value does nothing, so the node is never added or removed
				// twice in a row.
				if (value != isEnabled)
				{
					isEnabled = value;
					if (isEnabled)
					{
						Show();
					}
					else
					{
						Hide();
					}
				}
			}
		}

		public ToggleableItem(s4dtd.IGridNode item, s4dtd.IVisualCollection visuals)
		{
			this.item = item;
			this.visuals = visuals;
			Show();
		}

		private void Show()
		{
            visuals.AddNodes(Enumerable.Repeat(this.item, 1));
		}

		private void Hide()
		{
            visuals.RemoveNodes(Enumerable.Repeat(this.item.Id, 1));
		}
	}
}
