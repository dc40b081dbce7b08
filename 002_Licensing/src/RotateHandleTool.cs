using System;
using S4.Core;
using s4dtd;
using s4dtg;
using Geometry;

namespace Licensing
{
	/// <summary>
	/// rotate tilted plane drag operation.
	/// </summary>
	internal sealed class RotateHandleTool : ProfileFlowBase, IHoverSegment, ICellBehavior
	{
		/// <summary>
		/// radial distance between handle point pair
		/// </summary>
		private const int HandleDistance = 2;

		/// <summary>
		/// tilted plane
		/// </summary>
		private readonly IGroupNode2 tiltedPlane;

		/// <summary>
		/// normal tilted plane factory
		/// </summary>
		private readonly IPointResolver segmentFactory;

		/// <summary>
		/// rotate handle drag command factory
		/// </summary>
		private readonly IRefreshable2 dragCommand;

		/// <summary>
		/// rotate masterplane handle tracker factory
		/// </summary>
		private readonly IValueTransform handleTracker;

		/// <summary>
		/// drag operation is ongoing
		/// </summary>
		private bool dragging;

		/// <summary>
		/// handle group
		/// </summary>
		private IEditableItem handleGroup;

		/// <summary>
		/// previously tracked plot coordinate
		/// </summary>
		private Point2D previousSite;

		/// <summary>
		/// <see cref="IHoverSegment.Committed" />
		/// </summary>
		private Action committed;

		/// <summary>
		/// whether next handle is located along the x-axis
		/// </summary>
		private bool alongX = true;

		/// <summary>
		/// initializes a new instance of the <see cref="RotateHandleTool" /> class.
		/// </summary>
		/// <param name="tiltedPlane">
		/// tilted plane
		/// </param>
		/// <param name="tiltedPlaneFactory">
		/// normal tilted plane factory
		/// </param>
		/// <param name="rotateHandleDragCommandFactory">
		/// rotate handle drag command factory
		/// </param>
		/// <param name="rotateMasterplaneHandleTrackerFactory">
		/// rotate masterplane handle tracker factory
		/// </param>
		/// <param name="undoHistory">
		/// undo history
		/// </param>
		public RotateHandleTool(IGroupNode2 tiltedPlane, IPointResolver tiltedPlaneFactory, IRefreshable2 rotateHandleDragCommandFactory, IValueTransform rotateMasterplaneHandleTrackerFactory, IProfileHolder undoHistory)
			: base(new ActionButton[3]
			{
				new ActionButton("Hover", ActionKind.Hover),
				new ActionButton("LMB Drag", ActionKind.LeftDrag),
				new ActionButton("RMB Click", ActionKind.RightClick)
			}, undoHistory)
		{
			this.tiltedPlane = tiltedPlane;
			segmentFactory = tiltedPlaneFactory;
			dragCommand = rotateHandleDragCommandFactory;
			handleTracker = rotateMasterplaneHandleTrackerFactory;
			Frame = new NoOpEditState();
		}

		/// <summary>
		/// <see cref="IHoverSegment.Committed" />
		/// </summary>
		public event Action Committed
		{
			add
			{
				Action action = committed;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref committed, value2, action2);
				}
				while ((object)action != action2);
			}
			remove
			{
				Action action = committed;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref committed, value2, action2);
				}
				while ((object)action != action2);
			}
		}

		/// <summary>
		/// <see cref="ProfileFlowBase.OnEnter" />
		/// </summary>
		public override void OnEntered(ObjectId pole, Point2D site)
		{
			Presenter.ViewMode = CursorType.Crystal;
		}

		/// <summary>
		/// <see cref="ProfileFlowBase.OnLeftButtonDown" />
		/// </summary>
		public override void OnDragStarted(ObjectId pole, Point2D site)
		{
			dragCommand.Show();
			StartDrag();
			BeginTracking(site);
			CreateHandles(site);
		}

		/// <summary>
		/// <see cref="ProfileFlowBase.OnDrag" />
		/// </summary>
		public override void OnDragged(ObjectId pole, Point2D site)
		{
			EnsureDragging();
			TrackDrag(handleTracker.WrapPoint(site));
		}

		/// <summary>
		/// <see cref="ProfileFlowBase.OnRelease" />
		/// </summary>
		public override void OnDragEnded(ObjectId pole, Point2D site)
		{
			// The drag ends before the last point is tracked; TrackDrag does not check the
			// dragging flag, so this order does not fail.
			dragCommand.Hide();
			EndDrag();
			TrackDrag(handleTracker.WrapPoint(site));
			EventRaiser.Raise(committed);
		}

		/// <summary>
		/// <see cref="ProfileFlowBase.OnPressed" />
		/// </summary>
		public override void OnPressed(ObjectId pole, Point2D site)
		{
			EventRaiser.Raise(committed);
		}

		/// <summary>
		/// tracks drag initiation.
		/// </summary>
		/// <param name="site">
		/// plot coordinate
		/// </param>
		private void BeginTracking(Point2D site)
		{
			previousSite = site;
			alongX = true;
		}

		/// <summary>
		/// handles drag initiation.
		/// </summary>
		/// <param name="site">
		/// plot coordinate
		/// </param>
		private void CreateHandles(Point2D site)
		{
			// The second point is offset a tiny amount along the same coordinate, so the segment
			// never starts with zero length.
			handleGroup = segmentFactory.CreateSegment(site, site.WithX(site.X + 0.0001), tiltedPlane);
		}

		/// <summary>
		/// checks the sequence of commands.
		/// </summary>
		/// <exception cref="Exception">
		/// the drag has not been initiated
		/// </exception>
		private void EnsureDragging()
		{
			if (!dragging)
			{
				throw new Exception("invalid");
			}
		}

		/// <summary>
		/// checks the sequence of commands.
		/// </summary>
		/// <exception cref="Exception">
		/// the drag has already been initiated
		/// </exception>
		private void StartDrag()
		{
			// A second button-down without a release throws, so the drag state never nests.
			if (dragging)
			{
				throw new Exception("invalid");
			}
			dragging = true;
		}

		/// <summary>
		/// checks the sequence of commands.
		/// </summary>
		/// <exception cref="Exception">
		/// the drag has not been initiated
		/// </exception>
		private void EndDrag()
		{
			if (!dragging)
			{
				throw new Exception("invalid");
			}
			dragging = false;
			// The tilted plane change is applied only when the drag ends, not on every move.
			tiltedPlane.Apply();
		}

		/// <summary>
		/// handles drag operations.
		/// </summary>
		/// <param name="site">
		/// plot coordinate
		/// </param>
		private void TrackDrag(Point2D site)
		{
			// Moving to the same or larger coordinate than the press point keeps the free end on
			// EndPoint; moving the other way switches it to StartPoint.
			bool forward = site.X >= previousSite.X;
			if (forward != alongX)
			{
				// On a switch the fixed end is re-seeded 2 units from the press point, keeping the
				// pair HandleDistance apart. Example: press at (5, 3) and move back: StartPoint
				// becomes (3, 3) and EndPoint stays at (5, 3) until the next move.
				alongX = forward;
				if (alongX)
				{
					handleGroup.EndPoint = previousSite + new Point2D(2.0, 0.0);
					handleGroup.StartPoint = previousSite;
				}
				else
				{
					handleGroup.StartPoint = previousSite + new Point2D(-2.0, 0.0);
					handleGroup.EndPoint = previousSite;
				}
			}
			if (alongX)
			{
				handleGroup.EndPoint = site;
			}
			else
			{
				handleGroup.StartPoint = site;
			}
		}
	}
}
