/*
 * Turns pointer input on one grid cell into calls on a mover and a position setter, using three
 * action buttons for left click, hover and right click. A press with the right-click button calls
 * MoveDown for this cell, and any other press calls MoveUp. Entering calls MoveUp when the context
 * activates Control and otherwise highlights the cell; leaving through the hover button clears the
 * highlight.
 */
using System.Collections.Generic;
using s4dtd;

namespace Licensing {

	class CellController: ICellBehavior {

		public CellController(IGridMover mover, int row, int column, IPositionSetter positionSetter, IGridContext context) {
			element=new EventRunner.ObjectId();
			this.context=context;
			this.positionSetter=positionSetter;
			this.mover=mover;
			this.row=row;
			this.column=column;
			ActionButton connect=new ActionButton("Connect", ActionKind.LeftClick);
			ActionButton highlightOrConnect=new ActionButton("Highlight or Connect", ActionKind.Hover);
			ActionButton disconnect=new ActionButton("Disconnect", ActionKind.RightClick);
			// Only these two ids are kept, because OnPressed and OnLeft tell buttons apart by
			// comparing id values.
			highlightButtonId=highlightOrConnect.Id.Value;
			disconnectButtonId=disconnect.Id.Value;
			// Square of side 0.8 centred on (column, -row), so higher row numbers sit lower; row
			// 2, column 3 gives corners (2.6, -2.4) and (3.4, -1.6).
			Paths.BoundingBox bounds=new Paths.BoundingBox(new EventRunner.Point2D(-0.4+column, -0.4-row), new EventRunner.Point2D(0.4+column, 0.4-row));
			layout=new CellLayout(bounds, s4dtg.Alignment2.Data, 0, s4dtg.Alignment2.Pixel);
			buttons=new List<ActionButton> { 
				connect,
				highlightOrConnect,
				disconnect
			};
		}

		public EventRunner.ObjectId Context { get { return element; } }
		public ICollection<ActionButton> EditModes { get { return buttons; } }
		public s4dtg.ChangeLogBase Session { get { return null; } }
		public Curve Frame { get { return layout; } }

		public void OnPressed(EventRunner.ObjectId id, EventRunner.Point2D point) {
			// The connect and hover buttons both fall through to the MoveUp branch.
			if(id.Value==disconnectButtonId)
				mover.MoveDown(row, column);
			else
				mover.MoveUp(row, column);
		}
		public void OnMoved(EventRunner.ObjectId id, EventRunner.Point2D point) { }
		public void OnReleased(EventRunner.ObjectId id, EventRunner.Point2D point) { }
		public void OnLeft(EventRunner.ObjectId id, EventRunner.Point2D point) {
			// Leaving through any other button leaves the highlight in place.
			if(id.Value==highlightButtonId)
				positionSetter.ClearHighlight(row, column);
		}
		public void OnEntered(EventRunner.ObjectId id, EventRunner.Point2D point) {
			if(context.TryActivate(s4dtg.KeyCode.Control))
				mover.MoveUp(row, column);
			else
				positionSetter.Highlight(row, column);
		}
		public void OnDragEnded(EventRunner.ObjectId id, EventRunner.Point2D point) { }
		public void OnDragStarted(EventRunner.ObjectId id, EventRunner.Point2D point) { }
		public void OnDragged(EventRunner.ObjectId id, EventRunner.Point2D point) { }
		public void OnActivated(EventRunner.ObjectId id) { }

		readonly List<ActionButton> buttons;
		readonly Curve layout;
		readonly IGridMover mover;
		readonly int row, column;
		readonly IPositionSetter positionSetter;
		readonly ulong highlightButtonId, disconnectButtonId;
		readonly EventRunner.ObjectId element;
		readonly IGridContext context;
	}
}
