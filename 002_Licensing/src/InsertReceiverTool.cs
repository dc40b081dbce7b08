using System;
using S4.Core;
using Point3D = S4.Core.Point3D;
using s4dtd;
using s4dtg;
using Geometry;

namespace Licensing
{
	/// <summary>
	/// insert receiver operation.
	/// </summary>
	internal sealed class InsertReceiverTool : ProfileFlowBase, ISelectSegment, ICellBehavior
	{
		/// <summary>
		/// <see cref="s4dtd.ActionButton" /> select
		/// </summary>
		private static readonly ActionButton selectButton = new ActionButton("LMB Click", ActionKind.LeftClick);

		/// <summary>
		/// <see cref="s4dtd.ActionButton" /> rotate
		/// </summary>
		private static readonly ActionButton rotateButton = new ActionButton("RMB Click", ActionKind.RightClick);

		/// <summary>
		/// <see cref="s4dtd.ActionButton" /> update
		/// </summary>
		private static readonly ActionButton updateButton = new ActionButton("Hover", ActionKind.Hover);

		/// <summary>
		/// sound source receiver
		/// </summary>
		private readonly IExecutableNode receiverNode;

		/// <summary>
		/// projection plane
		/// </summary>
		private readonly IPositionable plane;

		/// <summary>
		/// insert receiver operation
		/// </summary>
		private readonly IPositionUpdater insertOperation;

		/// <summary>
		/// applicable tilted plane source
		/// </summary>
		private readonly IObservableSeries<IGroupNode2> tiltedPlanes;

		/// <summary>
		/// key map
		/// </summary>
		private readonly IGridContext keys;

		/// <summary>
		/// nearest tilted plane analyzer
		/// </summary>
		private readonly IHitTester hitTester;

		/// <summary>
		/// site
		/// </summary>
		private Point2D currentSite;

		/// <summary>
		/// <see cref="ISelectSegment.Committed" />
		/// </summary>
		private Action committed;

		/// <summary>
		/// initializes a new instance of the <see cref="InsertReceiverTool" /> class.
		/// </summary>
		/// <param name="receiver">
		/// sound source receiver
		/// </param>
		/// <param name="projectionPlane">
		/// projection plane
		/// </param>
		/// <param name="insertReceiverOperation">
		/// insert receiver operation
		/// </param>
		/// <param name="applicableTiltedPlane">
		/// applicable tilted plane source
		/// </param>
		/// <param name="keyMap">
		/// key map
		/// </param>
		/// <param name="nearestTiltedPlane">
		/// nearest tilted plane analyzer
		/// </param>
		/// <param name="undoHistory">
		/// undo history
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="receiver" />, <paramref name="projectionPlane" /> or
		/// <paramref name="insertReceiverOperation" /> is a <see langword="null" />
		/// reference.
		/// </exception>
		public InsertReceiverTool(IExecutableNode receiver, IPositionable projectionPlane, IPositionUpdater insertReceiverOperation, IObservableSeries<IGroupNode2> applicableTiltedPlane, IGridContext keyMap, IHitTester nearestTiltedPlane, IProfileHolder undoHistory)
			: base(new ActionButton[3] { selectButton, rotateButton, updateButton }, undoHistory)
		{
			Validate(receiver, projectionPlane, insertReceiverOperation);
			Frame = new NoOpEditState();
			receiverNode = receiver;
			plane = projectionPlane;
			insertOperation = insertReceiverOperation;
			tiltedPlanes = applicableTiltedPlane;
			keys = keyMap;
			hitTester = nearestTiltedPlane;
			// Both key events trigger a reposition, so pressing or releasing the snap key moves
			// the receiver without a mouse move; the handlers are never removed here.
			keys.Activated += OnKeyChanged;
			keys.Deactivated += OnKeyChanged;
		}

		/// <summary>
		/// <see cref="ISelectSegment.Committed" />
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
		/// <see cref="ProfileFlowBase.OnEntered" />
		/// </summary>
		public override void OnEntered(ObjectId pole, Point2D site)
		{
			Presenter.ViewMode = CursorType.Crystal;
		}

		/// <summary>
		/// <see cref="ProfileFlowBase.OnMoved" />
		/// </summary>
		public override void OnMoved(ObjectId pole, Point2D site)
		{
			currentSite = site;
			UpdatePosition();
		}

		/// <summary>
		/// <see cref="ProfileFlowBase.OnPressed" />
		/// </summary>
		public override void OnPressed(ObjectId pole, Point2D site)
		{
			currentSite = site;
			// Only the select button inserts; any other cancel, such as the rotate button, just
			// ends the tool through Committed.
			if (pole == selectButton.Id)
			{
				Insert();
			}
			RaiseCommitted();
		}

		/// <summary>
		/// updates the receiver position.
		/// </summary>
		/// <param name="eph">
		/// key map
		/// </param>
		private void OnKeyChanged(s4dtg.KeyCode eph)
		{
			UpdatePosition();
		}

		/// <summary>
		/// updates the receiver position.
		/// </summary>
		private void UpdatePosition()
		{
			Point3D site = GetTransientPosition();
			site = Snap(site);
			SetPosition(site);
		}

		/// <summary>
		/// updates the receiver position.
		/// </summary>
		/// <param name="site">
		/// site
		/// </param>
		private void SetPosition(Point3D site)
		{
			receiverNode.Body.Position.Origin = site;
		}

		/// <summary>
		/// modulates the transient position by the snapping in effect.
		/// </summary>
		/// <param name="site">
		/// site
		/// </param>
		/// <returns>
		/// site modulated by the snapping in effect
		/// </returns>
		private Point3D Snap(Point3D site)
		{
			if (!IsSnapping())
			{
				return site;
			}
			if (TryFindNearest(site, out var result))
			{
				// Snapping puts the point at the nearest plane's height plus the area's listening
				// height.
				return site.WithZ(result.Distance + result.Area.Length);
			}
			return site;
		}

		/// <summary>
		/// determines whether the snapping is requested.
		/// </summary>
		/// <returns>
		/// <see langword="true" /> if the snapping is requested, <see langword="false" /> otherwise
		/// </returns>
		private bool IsSnapping()
		{
			// Snapping is on by default and turned off while the Alt key is held.
			return !keys.TryActivate(s4dtg.KeyCode.Alt);
		}

		/// <summary>
		/// determines the transient position.
		/// </summary>
		/// <returns>
		/// transient position
		/// </returns>
		private Point3D GetTransientPosition()
		{
			return plane.Location.ToWorldPoint(currentSite);
		}

		/// <summary>
		/// validates the specified parameters.
		/// </summary>
		/// <param name="receiver">
		/// sound source receiver
		/// </param>
		/// <param name="projectionPlane">
		/// projection plane
		/// </param>
		/// <param name="insertReceiverOperation">
		/// insert receiver operation
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="receiver" />, <paramref name="projectionPlane" /> or
		/// <paramref name="insertReceiverOperation" /> is a <see langword="null" />
		/// reference.
		/// </exception>
		private static void Validate(IExecutableNode receiver, IPositionable projectionPlane, IPositionUpdater insertReceiverOperation)
		{
			if (receiver == null)
			{
				throw new ArgumentNullException("receiver");
			}
			if (projectionPlane == null)
			{
				throw new ArgumentNullException("projectionPlane");
			}
			if (insertReceiverOperation == null)
			{
				throw new ArgumentNullException("insertReceiverOperation");
			}
		}

		/// <summary>
		/// inserts the receiver.
		/// </summary>
		private void Insert()
		{
			Point3D site = GetTransientPosition();
			IEditableItem deposit = null;
			// Insert checks the snap from the raw cursor position, and passes the nearest plane as
			// the deposit instead of moving the point.
			if (IsSnapping() && TryFindNearest(site, out var result))
			{
				deposit = result.Area;
			}
			insertOperation.AddShape(site, GetDirection(), deposit);
		}

		/// <summary>
		/// determines the horizontal direction of the projection plane.
		/// </summary>
		/// <returns>
		/// direction in the x and y coordinates
		/// </returns>
		private Point2D GetDirection()
		{
			// Direction is the difference between the plane points for plot (0,0) and (1,0), so it
			// points along the plane's negative x axis, with height dropped.
			Point3D delta = plane.Location.ToWorldPoint(Point2D.Zero()) - plane.Location.ToWorldPoint(new Point2D(1.0, 0.0));
			return new Point2D(delta.X, delta.Y);
		}

		/// <summary>
		/// acquires the nearest tilted plane.
		/// </summary>
		/// <param name="site">
		/// where to search
		/// </param>
		/// <param name="result">
		/// nearest tilted plane
		/// </param>
		/// <returns>
		/// <see langword="true" /> if a nearest tilted plane is available, <see langword="false" /> otherwise
		/// </returns>
		private bool TryFindNearest(Point3D site, out HitResult result)
		{
			// The search uses the horizontal coordinates plus the height as a separate argument.
			return hitTester.TryFindClosest(tiltedPlanes, new Point2D(site.X, site.Y), site.Z, out result);
		}

		/// <summary>
		/// handles drag completion or cancellation.
		/// </summary>
		private void RaiseCommitted()
		{
			Action action = committed;
			if (action != null)
			{
				action();
			}
		}
	}
}
